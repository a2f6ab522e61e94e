/*
 * HUD visibility registry. Elements register with their HUDElement identifier, and the controller
 * shows, hides, blocks, unblocks or highlights them by that identifier.
 */
using Shared.Battle;

namespace Client.Visual.Controllers
{
    public interface IVisibilityController
    {
        /// <summary>
        /// isShowed defaults to true when left out.
        /// </summary>
        void RegisterElement(IVisibilityElement element, bool isShowed = true);

        void UnregisterElement(IVisibilityElement element);

        void ShowElement(HUDElement elementIdentifier);
        void HideElement(HUDElement elementIdentifier);

        void BlockElement(HUDElement elementIdentifier);
        void UnblockElement(HUDElement elementIdentifier);

        /// <summary>
        /// The highlight calls take an actionId string along with the identifier.
        /// </summary>
        void HightlightElement(HUDElement elementIdentifier, string actionId);
        void HightlightOffElement(HUDElement elementIdentifier, string actionId);

        void Destroy();
    }

    public interface IVisibilityElement
    {
        HUDElement Identifier { get; }

        void ShowElement();
        void HideElement();

        /// <summary>
        /// The element receives a callback to invoke when highlighting stops.
        /// </summary>
        void HightlightElement(System.Action onStopHighLight);
        void HightlightOffElement();
    }
}
