/*
 * The contract for one description handler: it reports which object kind and which view kind it
 * serves, and fills a given view for a given object.
 */
using InteractableDescription.Enums;
using InteractableDescription.Test;
using InteractableDescription.Views;
namespace InteractableDescription.Abstracts
{
    public abstract class BaseDescriptionManager
    {
        public abstract ObjectDescriptionType Type { get; }
        public abstract DescriptionType TypeDescription { get; }
        
        public abstract void Show(BaseObjectDescription obj,BaseDescription description);
    }
}
