/*
 * Forwards analytics events from shared code to Firebase Analytics. The two shorter overloads
 * funnel into the dictionary overload, which turns the parameters into a Bundle of strings.
 */
using System.Collections.Generic;
using DraroRen.DependencyServices;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(DraroRen.Droid.FirebaseAnalytics))]
namespace DraroRen.Droid
{
    public class FirebaseAnalytics : IFirebaseAnalytics
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }

        public void SendEvent(string eventId, string paramName, string value)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // Add throws if paramName is null.
            parameters.Add(paramName, value);
            SendEvent(eventId, parameters);
        }

        public void SendEvent(string eventId, Dictionary<string, object> parameters)
        {
            var firebaseAnalytics = Firebase.Analytics.FirebaseAnalytics.GetInstance(Forms.Context);
            // With no parameters, the event is logged with no Bundle.
            if (parameters == null)
            {
                firebaseAnalytics.LogEvent(eventId, null);
            }
            else
            {
                var firebaseParameters = new Android.OS.Bundle();
                foreach (var item in parameters)
                {
                    // Each value is cast to string, so a non-string value throws
                    // InvalidCastException.
                    firebaseParameters.PutString(item.Key, (string)item.Value);
                }

                firebaseAnalytics.LogEvent(eventId, firebaseParameters);
            }
        }
    }
}
