/*
 * Exposes the hero Descriptions data as one read-only property.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IHeroDescriptionProvider
    {
        Descriptions HeroDescription { get; }
    }
}
