/*
 * Represents a task tied to a move through MoveId, with a due date, an optional reminder, and
 * completion and notification flags. Equality compares public properties while hashing uses only
 * MyTaskId, and an id equal to NEW_TASK_ID marks a task that is not yet saved.
 */
using System;
using SymeFen;
using SymeFen.Core;
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class MyTask
    {
        /// <summary>
        /// Only this exact value marks a new task; other negative ids do not count as new.
        /// </summary>
        public const int NEW_TASK_ID = -3;

        public int MyTaskId { get; set; }
        public int MoveId { get; set; }
        public string Name { get; set; }
        public DateTimeOffset DueDate { get; set; }
        public DateTimeOffset? ReminderDate { get; set; }
        public bool IsCompleted { get; set; }
        public string Note { get; set; }
        public bool NotificationWasSend { get; set; }

        [JsonIgnore]
        public bool HasReminder { get { return ReminderDate != null; } }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this == obj)
                return true;

            MyTask p = obj as MyTask;
            if (p == null)
                return false;

            return p.ArePublicPropertiesEqueal(this);
        }

        public override int GetHashCode()
        {
            // Hashes on the id only, so the id must stay fixed while the task is in a hash set or
            // used as a dictionary key.
            return MyTaskId.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[MyTask: MyTaskId={0}, MoveId={1}, Name={2}, DueDate={3}, ReminderDate={4}, IsCompleted={5}, Note={6}, NotificationWasSend={7}]", MyTaskId, MoveId, Name, DueDate, ReminderDate, IsCompleted, Note, NotificationWasSend);
        }

        public void Merge(MyTask item)
        {
            this.CopyProperties(item);
        }

        public MyTask Clone() { return this.CloneObject<MyTask>(); }

        [JsonIgnore]
        public bool IsNew { get { return MyTaskId == NEW_TASK_ID; } }
    }
}
