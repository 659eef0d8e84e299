/*
 * Declares the handler delegates and the contract for an event dispatcher. Listeners are added and
 * removed by string name or by integer ID, either as parameterless handlers or as handlers that
 * receive a CEvent. Events are fired by name or ID, with or without a data object. The dispatch
 * overloads take exactly the same four forms as dispatchEvent.
 */
using UnityEngine;
namespace LormeVel.FLE {
	public delegate void DataEventHandlerFunction(CEvent e);
	public delegate void EventHandlerFunction();
	public interface IDispatcher {
		
		
		void addEventListener(string eventName, EventHandlerFunction handler);
		void addEventListener(int eventID, EventHandlerFunction handler);
		
		
		void addEventListener(string eventName, DataEventHandlerFunction handler);
		void addEventListener(int eventID, DataEventHandlerFunction handler);
		
		
		void removeEventListener(string eventName, EventHandlerFunction handler);
		void removeEventListener(int eventID, EventHandlerFunction handler);
		
		void removeEventListener(string eventName, DataEventHandlerFunction handler);
		void removeEventListener(int eventID, DataEventHandlerFunction handler);
		
		
		void dispatchEvent(int eventID);
		void dispatchEvent(int eventID, object data);
		
		
		void dispatchEvent(string eventName);
		void dispatchEvent(string eventName, object data);
		
		
		//Aliases
		
		void dispatch(int eventID);
		void dispatch(int eventID, object data);
		
		
		void dispatch(string eventName);
		void dispatch(string eventName, object data);
		
		void clearEvents ();
		
	}
}
