/*
 * Result of receipt validation, serializable with JsonUtility. Its helper properties turn the raw
 * fields into a validity check.
 */
using System;
using UnityEngine;

namespace Acme.Market
{
	[Serializable]
	public class ResponseJson
	{
		public bool active;
		public bool test;
		
		public int status;
		public string product_id;
		public string transaction_id;
		
		/// <summary>
		/// A fresh instance is invalid: it is inactive, has empty ids and carries GlobalError
		/// status.
		/// </summary>
		public ResponseJson()
		{
			active = false;
			test = false;
			
			status = (int)Acme.Market.StatusCode.GlobalError;
			product_id = string.Empty;
			transaction_id = string.Empty;
		}
		
		/// <summary>
		/// Builds a response that passes IsPurchaseValid, with active set, Success status and
		/// non-empty ids.
		/// </summary>
		public static ResponseJson GetValid()
		{
			return new ResponseJson
			{
				active = true,
				test = false,
				
				status = (int)Acme.Market.StatusCode.Success,
				product_id = "666",
				transaction_id = "666",
			};
		}

		/// <summary>
		/// Status values outside the StatusCode enum read as GlobalError.
		/// </summary>
		public StatusCode StatusCode => Enum.IsDefined(typeof(StatusCode), status) ? (StatusCode)status : Acme.Market.StatusCode.GlobalError;

		public bool IsResponseNotEmpty => !string.IsNullOrEmpty(product_id) && !string.IsNullOrEmpty(transaction_id);
		/// <summary>
		/// Requires both ids, the active flag and Success status. The test flag is not consulted.
		/// </summary>
		public bool IsPurchaseValid => IsResponseNotEmpty && active && StatusCode == Acme.Market.StatusCode.Success;

		public override string ToString()
		{
			return JsonUtility.ToJson(this);
		}
	}
}
