using System;
using UnityEngine;

namespace Acme.Market
{
	/// <summary>
	/// Posts a validation request and hands back the server's answer.
	/// </summary>
	public interface IValidator
	{
		void RequestValidate(string url, WWWForm request, Action<ResponseJson> responseCode);
	}
}
