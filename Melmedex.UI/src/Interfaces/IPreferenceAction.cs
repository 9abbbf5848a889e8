#region Using Directives

using System.Collections.Generic;

#endregion

namespace Melmedex.UI.Interfaces
{
    /// <summary>
    /// Per the request to have the IPreferenceAction interface implemented by the UI layer, this
    /// interface provides the UI with a mechanism via which the it can communicate any preference actions,
    /// if those preference actions exist, to the implementation layer so that the implementation
    /// can act on the preference action accordingly.
    /// </summary>
    public interface IPreferenceAction
    {
        /// <summary>
        /// This method takes the name of a preference and returns a set of preference argument names,
        /// (i.e. delivers any preference actions), to the user interface in any response if that preference
        /// requires actions.
        /// </summary>
        /// <param name="preferenceName">a unique identifier of an action that the software provider has setup in his/her software, and continues to provide.</param>
        /// <returns>The activity that will be carried out upon instruction via the invoke of this method.</returns>
        HashSet<string> GetPreferenceArgumentNames(string preferenceName);


        /// <summary>
        /// This method takes the name of a preference and returns a preference action response.
        /// </summary>
        /// <param name="preferenceName">a unique identifier of an action that the software provider has setup in his/her software, and continues to provide.</param>
        PreferenceActionResponse GetPreferenceActionResponse(string preferenceName);


        /// <summary>
        /// Adjusts the state of your software toward the new direction of choice from the point of
        /// view of your present exposure and sensitivity requirements.
        /// </summary>
        /// <param name="preferenceActionArgs">the named arguments, in the keys of this dictionary, will provide the choices for what this software is being directed to do here.</param>
        /// <param name="preferenceName">Per the interface, this function receives the preference name that the user interface session has given us at this point of invoke.</param>
        /// <returns>some message that the product layer will send back to de- the associated method's invoke on the UI layer's side.</returns>
        string Execute(
            string preferenceName,
            IDictionary<string, object> preferenceActionArgs);
    }
}
