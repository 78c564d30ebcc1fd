/*
 * Plain label/value pair with a disabled flag for one dropdown choice.
 */
namespace Common.Model
{
    /// <summary>
    /// 下拉选项
    /// </summary>
    public class Option
    {
        public string label { get; set; }
        public string value { get; set; }
        public bool disabled { get; set; }
    }
}
