namespace LB_Utility.Maths
{
    public static class MathHelper
    {
        /// <summary>
        /// Moves _iIndex by _iDirection within 0.._iCount-1, wrapping around at both ends.
        /// </summary>
        public static void ModifyZeroBasedIndex(this ref int _iIndex, int _iDirection, int _iCount)
        {
            if (_iCount <= 0)
            {
                _iIndex = 0;
                return;
            }
            _iIndex = ((_iIndex + _iDirection) % _iCount + _iCount) % _iCount;
        }
    }
}
