// Stand-in for UnityEngine.Animator (Unity is not available here): only the id of a parameter name, the same for the
// same name.
namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public static int StringToHash(string _strName)
        {
            int iHash = 17;
            foreach (char c in _strName)
            {
                iHash = unchecked(iHash * 31 + c);
            }
            return iHash;
        }
    }
}
