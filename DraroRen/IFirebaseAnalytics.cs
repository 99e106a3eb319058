/*
 * Analytics contract that sends an event by ID alone, with one named string parameter, or with a
 * parameter dictionary.
 */
using System;
using System.Collections.Generic;

namespace DraroRen {
	public interface IFirebaseAnalytics{
		void SendEvent (string eventId);
		void SendEvent (string eventId, string paramName, string value);
        void SendEvent(string eventId, Dictionary<string, Object> parameters);
    }
}
