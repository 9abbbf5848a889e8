using System.Collections.Generic;
using Melmedex.Utilities.Collections;

namespace Melmedex.Utilities
{
    /// <summary>
    /// The feature toggles in force, as <see cref="Features.Current"/> gives them.
    /// </summary>
    public interface IFeatureStatus
    {
        FeatureState GetFeatureState(string featureName);

        ReadOnlyDictionary<string, FeatureState> GetUserControllableBetaFeatures();

        void SetUserChoices(Dictionary<string, bool> newValues);
    }
}
