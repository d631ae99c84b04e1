/*
 * Represents a dated milestone of a move, with three reserved negative ids: one for a new unsaved
 * milestone, one for moving and one for today. IsNew and IsToday each test one of these ids.
 * Equality compares public properties, and hashing uses the id.
 */
using SymeFen;
using SymeFen.Core;
using System;
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class Milestone
    {
        /// <summary>
        /// Has the same value as MyTask.NEW_TASK_ID, but the two constants are separate.
        /// </summary>
        public const int NEW_MILESTONE_ID = -3;
        public const int MOVING_MILESTONE_ID = -1;
        public const int TODAY_MILESTONE_ID = -2;

        public int MilestoneId { get; set; }
        public int MoveId { get; set; }
        public string Name { get; set; }
        public DateTimeOffset Date { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (this == obj)
                return true;

            Milestone p = obj as Milestone;
            if (p == null)
                return false;

            // After the null, reference and type checks, the comparison is left to the
            // ArePublicPropertiesEqueal extension.
            return p.ArePublicPropertiesEqueal(this);
        }

        public override int GetHashCode()
        {
            // Hashes on the id only, so a milestone whose id changes from a reserved value to a
            // saved one also changes its hash.
            return MilestoneId.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("[Milestone: MilestoneId={0}, MoveId={1}, Name={2}, Date={3}]", MilestoneId, MoveId, Name, Date);
        }

        public void Merge(Milestone item)
        {
            this.CopyProperties(item);
        }

        public Milestone Clone()
        {
            return this.CloneObject<Milestone>();
        }

        [JsonIgnore]
        public bool IsNew { get { return MilestoneId == NEW_MILESTONE_ID; } }

        [JsonIgnore]
        public bool IsToday { get { return MilestoneId == TODAY_MILESTONE_ID; } }
    }
}
