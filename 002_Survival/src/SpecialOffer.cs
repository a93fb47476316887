/*
 * Shows or hides an offer badge: cond toggles the whole object, and when it is shown the offer
 * type makes exactly one of two text labels active, or neither for None.
 */
using System;
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOffer : MonoBehaviour
{
    public enum OfferType
    {
        None,
        BestCost,
        BestSeller
    }

    [SerializeField]
    private Text _bestCost;

    [SerializeField]
    private Text _bestSeller;

    public void Show(bool cond, OfferType type)
    {
        base.gameObject.SetActive(cond);
        if (!cond)
        {
            return;
        }
        switch (type)
        {
            case OfferType.None:
                GameObjectHelpers.Deactivate(this._bestCost);
                GameObjectHelpers.Deactivate(this._bestSeller);
                break;
            case OfferType.BestCost:
                GameObjectHelpers.Activate(this._bestCost);
                GameObjectHelpers.Deactivate(this._bestSeller);
                break;
            case OfferType.BestSeller:
                GameObjectHelpers.Deactivate(this._bestCost);
                GameObjectHelpers.Activate(this._bestSeller);
                break;
            // An enum value outside the three declared ones, which a cast can produce, throws here
            // after the object has already been activated.
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }
}
