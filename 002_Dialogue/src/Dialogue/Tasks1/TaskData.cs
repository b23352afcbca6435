using System;

namespace Dialogue.Tasks1
{
    /// <summary>A task: a row of "tasks" / "newtask" replies, and the reply of "task".</summary>
    public class TaskData
    {
        public int status { get; set; }
        public String id { get; set; }
        public String name { get; set; }
        public String description { get; set; }
        public String scheduled { get; set; }
        public String actions { get; set; }
        public String community { get; set; }
        public String created { get; set; }
        public String updated { get; set; }
        public String datastatus { get; set; }
    }
}
