// Stand-in for NullSave's ReIconed (the input glyph package is not available here): the image of an object shows the
// glyph of the action it is set to, for the kind of controller its player used last (Rewired's stand-in). A glyph is a
// sprite named after the action (and the joystick, for a joystick's glyph).
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

namespace NullSave
{
    /// <summary>
    /// Keys held together with an action's key.
    /// </summary>
    public enum ReIconedModifiers
    {
        None,
        Shift,
        Control
    }

    [RequireComponent(typeof(Image))]
    public class ReIconedImageAction : MonoBehaviour
    {
        [SerializeField]
        private int m_iPlayerId = 0;

        public void SetAction(int _iActionId, ReIconedModifiers _eModifiers = ReIconedModifiers.None)
        {
            string strAction = "Action " + _iActionId;
            foreach (FieldInfo field in typeof(RewiredConsts.Actions).GetFields())
            {
                if ((int)field.GetValue(null) == _iActionId)
                {
                    strAction = field.Name;
                }
            }
            bool bJoystick = ReInput.players.GetPlayer(m_iPlayerId).controllers.GetLastActiveController().type == ControllerType.Joystick;
            Sprite glyph = new Sprite();
            glyph.name = (_eModifiers == ReIconedModifiers.None ? "" : _eModifiers + "+") + strAction + (bJoystick ? " (Joystick)" : "");
            GetComponent<Image>().sprite = glyph;
        }
    }
}
