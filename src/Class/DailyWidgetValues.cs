namespace MyPath.Class
{
    /// <summary>A row of the daily widget: id is "D_&lt;taskId&gt;" or "P_&lt;task_id&gt;_&lt;path_id&gt;".</summary>
    public class DailyWidgetValues
    {
        public string id { get; set; }
        public bool status { get; set; }
        public string title { get; set; }
    }
}
