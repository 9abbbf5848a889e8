namespace Melmedex.Utilities
{
    /// <summary>
    /// The feature status in force until another is set: features are off unless loaded, or all on
    /// when running under a unit test framework.
    /// </summary>
    public class DefaultFeatureStatus : RuntimeFeatureStatus
    {
        private readonly bool _allOn;

        public DefaultFeatureStatus(bool allOn)
        {
            _allOn = allOn;
        }

        protected override FeatureState CreateDefaultFeatureState()
        {
            return new FeatureState(FeatureLevel.Development) { IsEnabled = _allOn, };
        }

        public override bool IsAllOnForUnitTests { get { return _allOn; } }
    }
}
