/*
 * Extends the PurPlanMT plan header with display-name strings and an int IsPrepayI, all plain
 * properties over private fields.
 */
namespace CoreEntity.Entity
{
    public class PurPlanMTExt : PurPlanMT
    {
        private string _AccountRealName;
        public string AccountRealName
        {
            get { return _AccountRealName; }
            set { _AccountRealName = value; }
        }
        private string _PurRealName;
        public string PurRealName
        {
            get { return _PurRealName; }
            set { _PurRealName = value; }
        }
        private string _BusinessName;
        public string BusinessName
        {
            get { return _BusinessName; }
            set { _BusinessName = value; }
        }
        /// <summary>
        /// Separate from the inherited string IsPrepay; setting one does not change the other.
        /// </summary>
        private int _IsPrepayI;
        public int IsPrepayI
        {
            get => _IsPrepayI;
            set => _IsPrepayI = value;
        }
    }
}
