namespace LB_Utility.Extensions
{
    public static class IntExtensions
    {
        /// <summary>
        /// Whether all bits of _iFlag are set in _iValue.
        /// </summary>
        public static bool bHasFlag(this int _iValue, int _iFlag)
        {
            return (_iValue & _iFlag) == _iFlag;
        }
    }
}
