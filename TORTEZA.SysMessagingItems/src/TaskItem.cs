/*
 * A task item and its ID, which adds a task ID string to the folder ID.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class TaskID : ItemID
    {
        public string strTaskID;
    }

    [Serializable]
    public class TaskItem : GenericMessageItem
    {
        public TaskID Task_ID { get; set; }
    }
}
