/*
 * Plain property holders for parsed task responses, with no logic of their own. Both classes carry
 * the same status, messages and task fields. They differ in their lists: TasksParsingData has list
 * and list2 of TaskData, and TasksParsingData1 has list plus a string list1. TaskView.UpdateStatus
 * reads id, status and datastatus from TasksParsingData1.
 */
using System;
using System.Collections.Generic;

namespace Dialogue.Tasks1
{
    public class TasksParsingData
    {
        public int status { get; set; }
        public String messages { get; set; }

        public String id { get; set; }
        public String name { get; set; }
        public String description { get; set; }
        public String author { get; set; }
        public String created { get; set; }
        public String updated { get; set; }

        public String volume { get; set; }
        public String datastatus { get; set; }
        public List<TaskData> list2 { get; set; }

        public List<TaskData> list { get; set; }

        public TasksParsingData()              //default constructor
        {

        }
    }

    public class TasksParsingData1
    {
        /// <summary>
        /// In TaskView.UpdateStatus, 1 means success and any other value marks the task as error.
        /// </summary>
        public int status { get; set; }
        public String messages { get; set; }

        public String id { get; set; }
        public String name { get; set; }
        public String description { get; set; }
        public String author { get; set; }
        public String created { get; set; }
        public String updated { get; set; }

        public String volume { get; set; }
        /// <summary>
        /// When null, TaskView.UpdateStatus keeps the task's current data state.
        /// </summary>
        public String datastatus { get; set; }
        public List<TaskData> list { get; set; }
        public String list1 { get; set; }
        public TasksParsingData1()              //default constructor
        {

        }
    }
}
