/*
 * Holds one menu entry as six settable string properties with no logic of its own.
 */
namespace PublicLibrary.Model
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class Menu
    {
        public string icon { get; set; }
        public string id { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public string parentId { get; set; }
        public string permissionName { get; set; }
    }
}
