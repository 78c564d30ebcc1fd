/*
 * One tree entry; parentValue is a string while value is an int.
 */
namespace CoreEntity.Entity
{
    public class TreeNode
    {
        public string parentValue { get; set; }
        public string label{ get; set; }
        public int value { get; set; }
    }
}
