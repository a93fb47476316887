/*
 * Handles clicks on rich-text links in a TextMeshPro label. It moves the shared link popup under
 * the owning description and shows it for the clicked link's id.
 */
using InteractableDescription.Views;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
namespace InteractableDescription.Component
{
    public class LinkComponent : MonoBehaviour, IPointerClickHandler
    {
        [Inject] private LinkObjectDescription _linkObject;
        
        [SerializeField] private BaseDescription _description;
        [SerializeField] private TMP_Text _tmpText;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            // Passes the current mouse position with a null camera, which TMP uses for
            // screen-space overlay canvases. A result of -1 means no link was hit.
            var link = TMP_TextUtilities.FindIntersectingLink(_tmpText,
                Input.mousePosition, null);

            if (link == -1)
                return;

            var linkInfo = _tmpText.textInfo.linkInfo[link];
            
            // Re-parents the single injected popup under this description without keeping its
            // world position, then places it at the press point.
            _linkObject.transform.SetParent(_description.transform,false);
            _linkObject.transform.position = eventData.pressPosition;
            _linkObject.Show(linkInfo.GetLinkID(),_description);
            _description.AddLifeTime();
        }
    }
}
