namespace MyPath.Class
{
    /// <summary>A task of a path; dates are "yyyy/MM/dd", or "-" for none.</summary>
    public class TaskValueClass
    {
        public int task_id { get; set; }
        public string task_name { get; set; } = "";
        public bool task_status { get; set; }
        public string task_createddate { get; set; } = "-";
        public string task_expect_to_do { get; set; } = "-";
        public string task_modifydate { get; set; } = "-";
        public string path_id { get; set; } = "";
    }
}
