/*
 * Holds the JSON shape of a path file, which is read with Json.NET and written with
 * JavaScriptSerializer. The defaults fill any property the file lacks, and - stands for a date not
 * yet set.
 */
using System.Collections.Generic;

namespace MyPath.Class
{
    /// <summary>A path (goal) and its tasks, saved as &lt;pathid&gt;.fentefen.</summary>
    public class PathValuesClass
    {
        public string pathid { get; set; } = "";
        public string path_name { get; set; } = "";
        public string path_label { get; set; } = "";
        public string path_description { get; set; } = "";
        public string created_date { get; set; } = "-";
        public string last_change { get; set; } = "-";
        public string finishdate { get; set; } = "-";
        public bool complete { get; set; }
        public List<TaskValueClass> tasks { get; set; } = new List<TaskValueClass>();
    }
}
