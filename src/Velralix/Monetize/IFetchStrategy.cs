namespace Velralix.Monetize
{
    /// <summary>
    /// Picks which config (ad network) a mediator loads next.
    /// </summary>
    public interface IFetchStrategy
    {
        AdConfig Fetch(AdMediator mediator, AdConfig[] configes);
        void Reset(AdMediator mediator, AdConfig adConfig);
    }
}
