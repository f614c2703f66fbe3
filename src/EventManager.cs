/*
 * Provides a scene-wide publish and subscribe hub keyed by integer event IDs, which are defined
 * here as static fields. The singleton is found lazily through instance, which also creates the
 * event dictionary. StartListening creates one UnityEvent per ID on first use and adds the
 * callback. StopListening removes a callback, and TriggerEvent invokes every callback registered
 * for the ID, passing no arguments.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Events;

public class EventManager : MonoBehaviour {
 
		private Dictionary<int, UnityEvent> eventDictionary;
		private static EventManager eventManager;

		///
		/// event id's
		///

		public static int PANEL_LOGIN_OPEN 	= 0; 
		public static int PANEL_LOGIN_CLOSE = 1;
		public static int PANEL_LOGIN_OK 	= 2;

		public static int USER_INPUT_LEFT_PRESSED = 3;
		public static int USER_INPUT_LEFT_RELEASED = 4;

		public static int USER_INPUT_RIGHT_PRESSED = 5;
		public static int USER_INPUT_RIGHT_RELEASED = 6;

		public static int USER_INPUT_UP_PRESSED = 7;
		public static int USER_INPUT_UP_RELEASED = 8;

		public static int USER_INPUT_DOWN_PRESSED = 9;
		public static int USER_INPUT_DOWN_RELEASED = 10;


	public static EventManager instance
		{
		get{

			if(!eventManager)
				{
				eventManager = FindObjectOfType(typeof(EventManager)) as EventManager;

				if(!eventManager)
					{
					Debug.Log ("There needs to be one active EventManger script on a GameObject in your scene.");
					}
				else
					{
					eventManager.init();
					}
				}

			return eventManager;    
			}
		}

	void init ()
		{
	
		if (eventDictionary == null)
			{		
			eventDictionary = new Dictionary<int, UnityEvent>();
			}

		}

	public static void StartListening (int eventID, UnityAction listener) 
		{

		UnityEvent thisEvent = null;

		// An ID with no registration yet gets a new UnityEvent, so callbacks can subscribe before
		// the event is ever triggered.
		if (instance.eventDictionary.TryGetValue (eventID, out thisEvent))
			{

			thisEvent.AddListener (listener);

			}
		else
			{

			thisEvent = new UnityEvent ();


			thisEvent.AddListener (listener);
			instance.eventDictionary.Add (eventID, thisEvent);

			}
		}

	public static void StopListening (int eventID, UnityAction listener)
		{

		// Reads the cached field rather than instance, so a call made when no manager was ever
		// found returns without a scene search or a log.
		if(eventManager == null)
			{
			return;
			}

		UnityEvent thisEvent = null;

		if (instance.eventDictionary.TryGetValue (eventID, out thisEvent))
			{
			thisEvent.RemoveListener (listener);

			}
	}
		
	public static void TriggerEvent (int eventID, GameObject gameObject)
		{
		
		UnityEvent thisEvent = null;

		// An ID that nobody has subscribed to is ignored without a log.
		if (instance.eventDictionary.TryGetValue (eventID, out thisEvent))
			{
			

			thisEvent.Invoke ();
			}

		}
}
