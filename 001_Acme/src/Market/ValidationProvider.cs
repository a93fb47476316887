using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

namespace Acme.Market
{
    public class ValidationProvider : IValidationProvider
    {
        private readonly ValidatorSettingsDataBase _settingsDataBase;
        private readonly IValidator                _validator;

        public ValidationProvider(ValidatorSettingsDataBase settingsDataBase)
        {
            _settingsDataBase   = settingsDataBase;

            var obj       = new GameObject();
            _validator    = obj.AddComponent<ValidatorListener>();
        }

        public void Validate(Product product, Action<Product, ResponseJson> onComplete)
        {
            D.Log("[Unity] ValidationProvider: Validate: Start validate product = ", product.definition.id);
            _validator.RequestValidate(
                _settingsDataBase.ServerValidationUrl,
                GenerateForm(product),
                json =>
                {
                    D.Log("[Unity] ValidationProvider: Validate: Validate product = ", product.definition.id, " complete. Json = ", json.ToString());
                    onComplete.Invoke(product, json);
                });
        }

        private WWWForm GenerateForm(Product product)
        {
            try
            {
				var request = new WWWForm();
				
				request.AddField("bundle_id", _settingsDataBase.AppleId);
				request.AddField("product_id", product.definition.storeSpecificId);
				request.AddField("transaction_id", product.transactionID);
				request.AddField("product_type", (int)product.definition.type);
				
				var receiptJson = JsonUtility.FromJson<ReceiptJson>(product.receipt);
				request.AddField("receipt", receiptJson.Payload);

                return request;
            }
            catch
            {
                return null;
            }
        }
    }
    
    public class ValidatorListener : MonoBehaviour, IValidator
    {
        private ValidatorListener               _listener;

        private void Awake()
        {
            if (_listener != null) {
                Destroy(this);
                return;
            }

            _listener = this;
            name = "IapValidationListener";
            DontDestroyOnLoad(this);
        }

        public void Update()
        {
#if UNITY_EDITOR
            if (Input.GetKeyDown(KeyCode.Q))
            {
                Debug.Log("删除");
                PlayerPrefs.DeleteAll();
            }
#endif
        }

        public void RequestValidate(string url, WWWForm request, Action<ResponseJson> responseCode)
        {
            if (string.IsNullOrEmpty(url) || request == null)
            {
                D.Log("[Unity] ValidatorListener: RequestValidate: request or settings url is empty");
                responseCode.Invoke(new ResponseJson());
                return;
            }

            StartCoroutine(Request(url, request, responseCode.Invoke));
        }

        private IEnumerator Request(string url, WWWForm request, Action<ResponseJson> responseCode)
        {
            var www    = UnityWebRequest.Post(url, request);
            var buffer = new DownloadHandlerBuffer();
            www.downloadHandler = buffer;

            yield return www.SendWebRequest();

            var responseJson = new ResponseJson();

            if (www.result == UnityWebRequest.Result.ConnectionError || www.result == UnityWebRequest.Result.ProtocolError || !string.IsNullOrEmpty(www.error))
            {
                D.Log("[Unity] ValidatorListener: Request: Error request,  error = ", www.error);
                responseCode?.Invoke(responseJson);
            }
            else
            {
                D.Log("[Unity] ValidatorListener: Request: Complete request, Json = ", buffer.text);
                JsonUtility.FromJsonOverwrite(buffer.text, responseJson);
                responseCode?.Invoke(responseJson);
            }
        }
    }
}
