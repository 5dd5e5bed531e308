/*
 * Holds the JSON shape of the profile file; each default applies when the file lacks that
 * property.
 */
namespace MyPath.Class
{
    /// <summary>The user's profile, saved as personalinfo.fentefen.</summary>
    public class PersonalInfoClass
    {
        public string name { get; set; } = "";
        public string lastname { get; set; } = "";
        public string mail { get; set; } = "";
        public string avatarname { get; set; } = "a1";
        public string joindate { get; set; } = "-";
        public bool notifyTutorial { get; set; }
    }
}
