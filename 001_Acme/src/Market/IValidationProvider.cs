using System;
using UnityEngine.Purchasing;

namespace Acme.Market
{
	/// <summary>
	/// Checks a purchase's receipt with the validation server.
	/// </summary>
	public interface IValidationProvider
	{
		void Validate(Product product, Action<Product, ResponseJson> onComplete);
	}
}
