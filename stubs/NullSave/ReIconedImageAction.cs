// Stand-in for NullSave's ReIconed (the input glyph package is not available here): the image of an object shows the
// glyph of the action it is set to. Controllers are not modelled (see Rewired's stand-in), so a glyph is a sprite named
// after the action in RewiredConsts.Actions.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace NullSave
{
    [RequireComponent(typeof(Image))]
    public class ReIconedImageAction : MonoBehaviour
    {
        public void SetAction(int _iActionId)
        {
            Sprite glyph = new Sprite();
            glyph.name = "Action " + _iActionId;
            foreach (FieldInfo field in typeof(RewiredConsts.Actions).GetFields())
            {
                if ((int)field.GetValue(null) == _iActionId)
                {
                    glyph.name = field.Name;
                }
            }
            GetComponent<Image>().sprite = glyph;
        }
    }
}
