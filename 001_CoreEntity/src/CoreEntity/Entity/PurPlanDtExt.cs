/*
 * Extends the PurPlanDT plan line with display strings, a UniKey string and an int BillState, each
 * a plain property over a private field with nothing computed.
 */
namespace CoreEntity.Entity
{
    public class PurPlanDtExt : PurPlanDT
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
        private string _GoodsName;
        /// <summary>
        /// UniKey is only stored; nothing here generates it or checks that it is unique.
        /// </summary>
        private string _UniKey;
        /// <summary>
        /// Int like BillState on PurPlanMT; it reads 0 when a line is filled without it.
        /// </summary>
        private int _BillState;

        public string UniKey
        {
            get { return _UniKey; }
            set { _UniKey = value; }
        }


        public string GoodsName
        {
            get { return _GoodsName; }
            set { _GoodsName = value; }
        }


        public int BillState
        {
            get => _BillState;
            set => _BillState = value;
        }
    }
}
