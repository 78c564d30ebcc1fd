/*
 * Pairs a goods id with its accumulated supplied quantity; an unset GoodsId reads null and an
 * unset TotalSupNum reads 0.
 */
using System;

namespace CoreEntity.Entity
{
    [Serializable]
    public class PushSupplyTotal
    {
        private string _goodsid;
        private decimal _totalsupnum;

        public PushSupplyTotal()
        {
        }
        /// <summary>
        /// 商品ID
        /// </summary>
        public string GoodsId
        {
            get
            {
                return
                    _goodsid;
            }
            set
            {
                _goodsid = value;
            }
        }
        /// <summary>
        /// 累计供货总量
        /// </summary>
        public decimal TotalSupNum
        {
            get
            {
                return
                    _totalsupnum;
            }
            set
            {
                _totalsupnum = value;
            }
        }
    }
}
