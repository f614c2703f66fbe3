/*
 * Central event hub in which each notification is a GameObjectEvent event with two companion
 * methods: one raises it with a GameObject argument and one drops every subscriber at once. Other
 * code attaches handlers with += but cannot invoke or null the fields itself, so these public
 * methods are how events are fired or reset. The groups cover battle action buttons, GUI buttons,
 * a team item box unit, and four arrow directions pressed and released, for keyboard and for touch
 * pad.
 */
using UnityEngine;
namespace events
{
    /// <summary>
    /// This is a plain C# class, not a MonoBehaviour, so GameController creates it with new.
    /// </summary>
    public class DelegatesAndEvents
    {
        ///////////////////////////////////////////////
        // Delegates
        ///////////////////////////////////////////////
        public delegate void GameObjectEvent(GameObject gObj);

        ///////////////////////////////////////////////
        // events
        ///////////////////////////////////////////////

        // BattleActionBtnPressed
        public event GameObjectEvent OnBattleActionBtnPressed;
        /// <summary>
        /// Assigning null removes every handler, including ones added by other objects, and later
        /// raises do nothing until someone subscribes again.
        /// </summary>
        public void BattleActionBtnPressedClear() { this.OnBattleActionBtnPressed = null; }
        public void BattleActionBtnPressed(GameObject gObj) 
        {       
            // The null check is needed because invoking an event with no handlers would throw
            // NullReferenceException. Handlers run in subscription order, and one that throws
            // stops the rest.
            if (this.OnBattleActionBtnPressed != null) { this.OnBattleActionBtnPressed(gObj); }
        }

        // BattleActionBtnOver
        public event GameObjectEvent OnBattleActionBtnOver;
        /// <summary>
        /// Same clear and raise pair, for OnBattleActionBtnOver.
        /// </summary>
        public void BattleActionBtnOverClear() { this.OnBattleActionBtnOver = null; }
        public void BattleActionBtnOver(GameObject gObj)
        {
            if (this.OnBattleActionBtnOver != null) { this.OnBattleActionBtnOver(gObj); }
        }

        // BattleActionBtnOut
        public event GameObjectEvent OnBattleActionBtnOut;
        /// <summary>
        /// Clear and raise for OnBattleActionBtnOut; nothing here links Over and Out, so each must
        /// be raised on its own.
        /// </summary>
        public void BattleActionBtnOutClear() { this.OnBattleActionBtnOut = null; }
        public void BattleActionBtnOut(GameObject gObj)
        {
            if (this.OnBattleActionBtnOut != null) { this.OnBattleActionBtnOut(gObj); }
        }       

        // GUIButtonPressed 
        public event GameObjectEvent OnGUIButtonPressed;
        /// <summary>
        /// The argument goes unchanged to every handler, so a handler that cares which object was
        /// meant must check it itself.
        /// </summary>
        public void GUIButtonPressedClear() { this.OnGUIButtonPressed = null; }
        public void GUIButtonPressed(GameObject gObj)
        {
            if (this.OnGUIButtonPressed != null) { this.OnGUIButtonPressed(gObj); }
        }

        // TeamItemBoxUnitPressed
        public event GameObjectEvent OnTeamItemBoxUnitPressed;
        /// <summary>
        /// The raise method comes before its clear method here, but the pair behaves like the
        /// others.
        /// </summary>
        public void TeamItemBoxUnitPressed(GameObject gObj) 
        {
            if (this.OnTeamItemBoxUnitPressed != null) { this.OnTeamItemBoxUnitPressed(gObj); }
        }
        public void TeamItemBoxUnitPressedClear() { this.OnTeamItemBoxUnitPressed = null; }


        // KeyboardLeftArrowDown
        // KeyboardUpArrowDown
        // KeyboardRightArrowDown
        // KeyboardDownArrowDown

        public event GameObjectEvent OnKeyboardLeftArrowDown;
        /// <summary>
        /// Each direction has its own event, so a handler for one arrow hears nothing from the
        /// other three.
        /// </summary>
        public event GameObjectEvent OnKeyboardUpArrowDown;
        public event GameObjectEvent OnKeyboardRightArrowDown;
        public event GameObjectEvent OnKeyboardDownArrowDown;

        /// <summary>
        /// Clearing one direction leaves the other three untouched; resetting all keyboard input
        /// takes these four calls plus four more for releases.
        /// </summary>
        public void KeyboardLeftArrowDownClear() { this.OnKeyboardLeftArrowDown = null; }
        public void KeyboardUpArrowDownClear() { this.OnKeyboardUpArrowDown = null; }
        public void KeyboardRightArrowDownClear() { this.OnKeyboardRightArrowDown = null; }
        public void KeyboardDownArrowDownClear() { this.OnKeyboardDownArrowDown = null; }

        /// <summary>
        /// Raise methods for the four down events, each a null-checked invoke of its own field
        /// only.
        /// </summary>
        public void KeyboardLeftArrowDown(GameObject gObj)
        {
            if (this.OnKeyboardLeftArrowDown != null) { this.OnKeyboardLeftArrowDown(gObj); }
        }
        public void KeyboardUpArrowDown(GameObject gObj)
        {
            if (this.OnKeyboardUpArrowDown != null) { this.OnKeyboardUpArrowDown(gObj); }
        }
        public void KeyboardRightArrowDown(GameObject gObj)
        {
            if (this.OnKeyboardRightArrowDown != null) { this.OnKeyboardRightArrowDown(gObj); }
        }
        public void KeyboardDownArrowDown(GameObject gObj)
        {
            if (this.OnKeyboardDownArrowDown != null) { this.OnKeyboardDownArrowDown(gObj); }
        }

        
        // KeyboardLeftArrowReleased
        // KeyboardUpArrowReleased
        // KeyboardRightArrowReleased
        // KeyboardDownArrowReleased

        public event GameObjectEvent OnKeyboardLeftArrowReleased;
        /// <summary>
        /// Release events are separate from the down events, so a subscriber that needs both must
        /// attach to each.
        /// </summary>
        public event GameObjectEvent OnKeyboardUpArrowReleased;
        public event GameObjectEvent OnKeyboardRightArrowReleased;
        public event GameObjectEvent OnKeyboardDownArrowReleased;

        public void KeyboardLeftArrowReleasedClear() { this.OnKeyboardLeftArrowReleased = null; }
        public void KeyboardUpArrowReleasedClear() { this.OnKeyboardUpArrowReleased = null; }
        public void KeyboardRightArrowReleasedClear() { this.OnKeyboardRightArrowReleased = null; }
        public void KeyboardDownArrowReleasedClear() { this.OnKeyboardDownArrowReleased = null; }

        public void KeyboardLeftArrowReleased(GameObject gObj)
        {
            if (this.OnKeyboardLeftArrowReleased != null) { this.OnKeyboardLeftArrowReleased(gObj); }
        }
        public void KeyboardUpArrowReleased(GameObject gObj)
        {
            if (this.OnKeyboardUpArrowReleased != null) { this.OnKeyboardUpArrowReleased(gObj); }
        }
        public void KeyboardRightArrowReleased(GameObject gObj)
        {
            if (this.OnKeyboardRightArrowReleased != null) { this.OnKeyboardRightArrowReleased(gObj); }
        }
        public void KeyboardDownArrowReleased(GameObject gObj)
        {
            if (this.OnKeyboardDownArrowReleased != null) { this.OnKeyboardDownArrowReleased(gObj); }
        }


        
        // TouchPadLeftArrowDown
        // TouchPadUpArrowDown
        // TouchPadRightArrowDown
        // TouchPadDownArrowDown

        public event GameObjectEvent OnTouchPadLeftArrowDown;
        /// <summary>
        /// The touch pad has its own eight events parallel to the keyboard ones; nothing here
        /// forwards one set to the other, so code that wants both inputs subscribes to both.
        /// </summary>
        public event GameObjectEvent OnTouchPadUpArrowDown;
        public event GameObjectEvent OnTouchPadRightArrowDown;
        public event GameObjectEvent OnTouchPadDownArrowDown;

        public void TouchPadLeftArrowDownClear() { this.OnTouchPadLeftArrowDown = null; }
        public void TouchPadUpArrowDownClear() { this.OnTouchPadUpArrowDown = null; }
        public void TouchPadRightArrowDownClear() { this.OnTouchPadRightArrowDown = null; }
        public void TouchPadDownArrowDownClear() { this.OnTouchPadDownArrowDown = null; }

        /// <summary>
        /// Null-checked raise, as for the keyboard events.
        /// </summary>
        public void TouchPadLeftArrowDown(GameObject gObj)
        {
            if (this.OnTouchPadLeftArrowDown != null) { this.OnTouchPadLeftArrowDown(gObj); }
        }
        public void TouchPadUpArrowDown(GameObject gObj)
        {
            if (this.OnTouchPadUpArrowDown != null) { this.OnTouchPadUpArrowDown(gObj); }
        }
        public void TouchPadRightArrowDown(GameObject gObj)
        {
            if (this.OnTouchPadRightArrowDown != null) { this.OnTouchPadRightArrowDown(gObj); }
        }
        public void TouchPadDownArrowDown(GameObject gObj)
        {
            if (this.OnTouchPadDownArrowDown != null) { this.OnTouchPadDownArrowDown(gObj); }
        }
        
        // TouchPadLeftArrowReleased
        // TouchPadUpArrowReleased
        // TouchPadRightArrowReleased
        // TouchPadDownArrowReleased

        public event GameObjectEvent OnTouchPadLeftArrowReleased;
        /// <summary>
        /// Touch pad release events are the last group and follow the same clear and raise pattern.
        /// </summary>
        public event GameObjectEvent OnTouchPadUpArrowReleased;
        public event GameObjectEvent OnTouchPadRightArrowReleased;
        public event GameObjectEvent OnTouchPadDownArrowReleased;

        public void TouchPadLeftArrowReleasedClear() { this.OnTouchPadLeftArrowReleased = null; }
        public void TouchPadUpArrowReleasedClear() { this.OnTouchPadUpArrowReleased = null; }
        public void TouchPadRightArrowReleasedClear() { this.OnTouchPadRightArrowReleased = null; }
        public void TouchPadDownArrowReleasedClear() { this.OnTouchPadDownArrowReleased = null; }

        /// <summary>
        /// Raises for the touch pad releases, each invoking only the handlers on its own field.
        /// </summary>
        public void TouchPadLeftArrowReleased(GameObject gObj)
        {
            if (this.OnTouchPadLeftArrowReleased != null) { this.OnTouchPadLeftArrowReleased(gObj); }
        }
        public void TouchPadUpArrowReleased(GameObject gObj)
        {
            if (this.OnTouchPadUpArrowReleased != null) { this.OnTouchPadUpArrowReleased(gObj); }
        }
        public void TouchPadRightArrowReleased(GameObject gObj)
        {
            if (this.OnTouchPadRightArrowReleased != null) { this.OnTouchPadRightArrowReleased(gObj); }
        }
        public void TouchPadDownArrowReleased(GameObject gObj)
        {
            if (this.OnTouchPadDownArrowReleased != null) { this.OnTouchPadDownArrowReleased(gObj); }
        }

        
	}
}
