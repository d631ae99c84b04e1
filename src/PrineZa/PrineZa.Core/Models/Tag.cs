/*
 * Holds a tag with an optional id.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class Tag
    {
        public int? TagId { get; set; }

        [Display(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// A null TagId formats as empty, giving "[Tag: TagId=, Name=x]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Tag: TagId={0}, Name={1}]", TagId, Name);
        }

    }
}
