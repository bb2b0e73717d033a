/*
 * Holds a pad's item list and its offset; both getters create an empty list or a default
 * OffsetPosition on first read, so the pad loader and saver can use Items and Offset without null
 * checks.
 */
using System.Collections.Generic;

namespace WireEditor
{
    //アイテムパッド
    public class ItemPad
    {
        private OffsetPosition mOffset;
        private List<BordItem> mItems;

        public OffsetPosition Offset
        {
            get
            {
                if (mOffset == null) mOffset = new OffsetPosition();
                return mOffset;
            }
            set
            {
                mOffset = value;
            }
        }

        public List<BordItem> Items
        {
            get
            {
                if (mItems == null) mItems = new List<BordItem>();
                return mItems;
            }
            set
            {
                mItems = value;
            }
        }
    }
}
