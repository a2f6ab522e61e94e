/*
 * Receives billing events as JSON strings, logs each one, parses it into product or transaction
 * objects and passes the result to the delegate given to Init. Product lists are parsed inline.
 * Payment success and failure share ParsePaymentData, which catches all parse errors so the
 * delegate is still called.
 */
namespace Services.Billing
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Facebook.MiniJSON;

	internal class BillingListener : MonoBehaviour
	{

		#region Public interfaces

		public BillingListener() { }

		/// <summary>
		/// Init must run before any handler fires, because the handlers call mListener without a
		/// null check.
		/// </summary>
		public void Init(IBillingDelegate listener)
		{
			DBG.Diagnostics.Assert(listener != null);
			mListener = listener;
		}
		
		#endregion

		#region Message handlers

		private void LoadProductsDidFinished(string productsJson)
		{
			Log.i("--->>> LoadProductsDidFinished \"{0}\"", productsJson);

			try 
			{
				var products = new List<IProductInfo>();

				// Expects an object with an "items" array; a missing key or wrong shape throws, is
				// logged below, and the delegate gets no list at all rather than a partial one.
				var dict		= Json.Deserialize(productsJson) as Dictionary<string, object>;
				var productsRaw = dict["items"] as List<object>;

				for (int i = 0; i < productsRaw.Count; ++i)
				{
					var data = productsRaw[i] as Dictionary<string, object>;

					var product = new ProductInfo();
					product.Deserialize(data);

					products.Add(product);
				}

				mListener.LoadProductsDidFinished(products);
			} 
			catch (Exception ex)
			{
				Log.e("Failed to parse products json received from native code: " + ex.Message + "\n" + ex.StackTrace);
			}
		}
		
		private void PaymentSuccessful(string transactionJson)
		{
			Log.i("--->>> PaymentSuccessful \"{0}\"", transactionJson);

			string resultStr;
			PaymentTransaction transaction;
			// ParsePaymentData never throws; on bad JSON this still forwards an empty result
			// string and a null transaction.
			ParsePaymentData(transactionJson, out resultStr, out transaction);

			mListener.PaymentSuccessful(transaction, resultStr);
		}

		private void PaymentFailed(string transactionJson)
		{
			Log.i("--->>> PaymentFailed \"{0}\"", transactionJson);

			string resultStr;
			PaymentTransaction transaction;
			ParsePaymentData(transactionJson, out resultStr, out transaction);

			mListener.PaymentFailed(transaction, resultStr);
		}
		
		#endregion

		#region Private functions

		private void ParsePaymentData(string transactionJson, out string result, out PaymentTransaction transaction)
		{
			// Defaults are set first so both out values are defined even when parsing throws
			// partway.
			result = string.Empty;
			transaction = null;

			try 
			{
				var dict = Json.Deserialize(transactionJson) as Dictionary<string, object>;

				DBG.Diagnostics.Assert(dict != null);

				result = (string)dict["result_str"];

				// A missing "transaction" key throws and is logged, but result keeps the
				// result_str already read; a JSON null there takes the early return.
				var transactionDict = dict["transaction"] as Dictionary<string, object>;
				if (transactionDict == null) // No transaction, just a result
					return;

				transaction = new PaymentTransaction();
				transaction.Deserialize(transactionDict);
			} 
			catch (Exception ex)
			{
				Log.e("Failed to parse result json received from native code: " + ex.Message + "\n" + ex.StackTrace);
			}
		}

		#endregion

		#region Members

		protected IBillingDelegate mListener;
			
		#endregion

	}
}
