using System.Collections.Generic;

namespace MyPath.Class
{
    /// <summary>One day's own tasks, saved as Day_yyyy-MM-dd.fentefen; filename is that name.</summary>
    public class DailyTasksValueClass
    {
        public string filename { get; set; } = "";
        public List<DailyTask> dailyTasks { get; set; } = new List<DailyTask>();
    }
}
