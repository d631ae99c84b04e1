/*
 * Holds a user's tasks and milestones. It exposes filtered task views marked JsonIgnore, so they
 * stay out of the serialized form.
 */
using Newtonsoft.Json;
using SymeFen;
using System.Collections.Generic;
using System.Linq;

namespace PrineZa.Core.Models
{
    public class UserTasks
    {
        public List<MyTask> Tasks { get; set; }
        public List<Milestone> Milestones { get; set; }

        [JsonIgnore]
        public List<MyTask> AllTasks { get { return Tasks; } }

        [JsonIgnore]
        public List<MyTask> CompletedTasks {
            get {
                // Returns a new empty list rather than null. Each call builds a fresh filtered
                // copy.
                if (Tasks == null) return new List<MyTask>();
                return Tasks.Where(t => t.IsCompleted).ToList();
            }
        }

        [JsonIgnore]
        public List<MyTask> IncompletedTasks {
            get {
                if (Tasks == null) return new List<MyTask>();
                return Tasks.Where(t => !t.IsCompleted).ToList();
            }
        }
    }
}
