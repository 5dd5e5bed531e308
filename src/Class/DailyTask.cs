namespace MyPath.Class
{
    /// <summary>A task of a day file; createDate is the "yyyy/MM/dd" day it is for.</summary>
    public class DailyTask
    {
        public int taskId { get; set; }
        public string title { get; set; } = "";
        public bool status { get; set; }
        public string createDate { get; set; } = "-";
        public string modifyDate { get; set; } = "-";
    }
}
