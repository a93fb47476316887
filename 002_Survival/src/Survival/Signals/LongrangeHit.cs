/*
 * Declares a Zenject signal whose subscribers receive two GameObject references.
 */
using UnityEngine;
using Zenject;

namespace Survival.Signals
{
	public class LongrangeHit : Signal<GameObject,GameObject,LongrangeHit>
	{
	}

}
