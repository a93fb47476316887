/*
 * Zenject signal types: register and unregister each carry two strings, and UpdateInterfaceTree
 * carries no arguments.
 */
using InteractableInterface.Interfaces;
using Zenject;

namespace InteractableInterface.Signals
{
	public class RegisterInteractable : Signal<string, string, RegisterInteractable>{}
	public class UnregisterInteractable : Signal<string, string, UnregisterInteractable>{}

	public class UpdateInterfaceTree : Signal<UpdateInterfaceTree>{}
}
