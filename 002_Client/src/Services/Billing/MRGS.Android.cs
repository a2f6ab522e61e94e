/*
 * Wraps Android store billing for Unity. An abstract Billing class holds a Java object of a given
 * wrapper class and forwards each C# call to a Java method by name through AndroidJavaObject. The
 * four sealed subclasses differ only in the Java class they bind. Product info comes back
 * synchronously as JSON and is parsed into a PurchseItem.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Facebook.MiniJSON;

namespace Services.Billing
{
	class MRGS
	{
		public class Android
		{
			/// <summary>
			/// Each of the four sealed subclasses binds the base to a different store's Java
			/// wrapper class; only this one is public.
			/// </summary>
			public sealed class GoogleBilling : Android.Billing
			{
				public GoogleBilling(string listeningGoName) : base(listeningGoName, "com.my.moba.mrgs.billing.GoogleBillingWrapper") {}
			}

			private sealed class CafebazaarBilling : Android.Billing
			{
				public CafebazaarBilling(string listeningGoName) : base(listeningGoName, "com.my.moba.mrgs.billing.CafebazaarBillingWrapper") {}
			}
			
			private sealed class AmazonBilling : Android.Billing
			{
				public AmazonBilling(string listeningGoName) : base(listeningGoName, "com.my.moba.mrgs.billing.AmazonBillingWrapper") {}
			}

			private sealed class SamsungBilling : Android.Billing
			{
				public SamsungBilling(string listeningGoBilling) : base(listeningGoBilling, "com.my.moba.mrgs.billing.SamsungBillingWrapper") {}
			}

			/// <summary>
			/// Adds a synchronous product-info lookup to the shared billing interfaces.
			/// </summary>
			public interface IBilling : IAndroidBilling, Services.Billing.IBilling
			{
				Android.IPurchseItem GetProductInfo(string itemId);
			}

			public abstract class Billing : Android.IBilling
			{
				private readonly AndroidJavaObject mAndroidClass;
				
				/// <summary>
				/// The Java object is created with no constructor arguments, then its init receives
				/// listeningGoName. Every later call goes to this same object.
				/// </summary>
				protected Billing(string listeningGoName, string javaClassWithPackage)
				{
					this.mAndroidClass = new AndroidJavaObject(javaClassWithPackage, new object[0]);
					this.mAndroidClass.Call("init", new object[]
					{
						listeningGoName
					});
				}
				
				public void AddPayment(string itemId)
				{
					this.mAndroidClass.Call("buyItem", new object[]
					{
						itemId
					});
				}

				/// <summary>
				/// Sends the product type along with the id; the single-argument overload sends
				/// only the id.
				/// </summary>
				public void AddPayment(string itemId, string type)
				{
					this.mAndroidClass.Call("buyItem", new object[]
					{
						itemId,
						type
					});
				}
				
				public void RequestProductsInfo(ReadOnlyCollection<string> itemIds)
				{
					// The C# collection is converted to a Java array before the call.
					this.mAndroidClass.Call("getProductsInfo", new object[]
					{
						Utils.AndroidUtil.JavaArrayFromCSharp(itemIds)
					});
				}
				
				/// <summary>
				/// Sends only each product's itemId, in list order, through RequestProductsInfo.
				/// </summary>
				public void RequestProductsInfoWithTypes(ReadOnlyCollection<BankProduct> products)
				{
					List <string> listIds = new List<string>(products.Count);
					for (int i = 0, count = products.Count; i < count; i++)
					{
						listIds.Add(products[i].itemId);
					}
					
					RequestProductsInfo(new ReadOnlyCollection<string>(listIds));
				}
				
				public void RestorePurchases()
				{
					this.mAndroidClass.Call("restoreTransaction", new object[0]);
				}
				
				public void Destroy()
				{
					this.mAndroidClass.Call("destroy", new object[0]);
				}
				
				public bool IsBillingAvailable()
				{
					return this.mAndroidClass.Call<bool>("isBillingAvailable", new object[0]);
				}

				/// <summary>
				/// A blocking call into Java. If the returned string is not a JSON object, the cast
				/// gives null and Deserialize leaves the item at its defaults.
				/// </summary>
				public Android.IPurchseItem GetProductInfo(string itemId)
				{
					Android.PurchseItem purchseItem = new Android.PurchseItem();
					string jsonResult = this.mAndroidClass.Call<string>("getProductInfo", new object[]
					{
						itemId
					});
					Dictionary<string, object> dictionary = Json.Deserialize(jsonResult) as Dictionary<string, object>;
					purchseItem.Deserialize (dictionary);
					return purchseItem;
				}

				public void OnResume()
				{
					this.mAndroidClass.Call("onResume", new object[0]);
				}

				public void OnPause()
				{
					this.mAndroidClass.Call("onPause", new object[0]);
				}

			}

			public interface IPurchseItem : IProductInfo
			{
				int ResultCode
				{
					get;
				}

				string Type
				{
					get;
				}
			}

			private sealed class PurchseItem : ProductInfo, Android.IPurchseItem
			{
				public int ResultCode
				{
					get;
					private set;
				}

				public string Type
				{
					get;
					private set;
				}

				public PurchseItem() {}

				/// <summary>
				/// Base fields are read first. The result_code and type keys must then be present,
				/// because the dictionary indexer throws on a missing key.
				/// </summary>
				public override void Deserialize(Dictionary<string, object> item)
				{
					if (item == null)
					{
						return;
					}
					
					base.Deserialize(item);

					// The JSON parser returns integers as long, so the value is unboxed as long
					// and then narrowed; unboxing straight to int would throw
					// InvalidCastException.
					ResultCode = (int)((long)item["result_code"]);
					Type = (string)item["type"];
				}
			}

			/// <summary>
			/// Extends the Android billing interface with a wider store API: item groups, index
			/// ranges, date-bounded purchase history, mode, login and store package install.
			/// </summary>
			public interface ISamsungBilling : Android.IBilling, IAndroidBilling, Services.Billing.IBilling
			{
				void GetItemList(string groupId, int startNum, int endNum, string itemType);
				void GetProductsInfo(int startNum, int endNum, string itemType);
				void PurchaseItem(string itemGroupId, string itemId);
				void SetDefaultGroupId(string value);
				void RestoreTransaction();
				void GetPurchasedItems(string groupId, int startNum, int endNum, string startDate, string endDate);
				string GetDefaultGroupId();
				void Stop();
				void SetMode(int value);
				void InstallOrUpdateIAP(string url);
				bool IsInstalledIapPackage();
				bool IsValidIAPPackage();
				void Login(Action listener);
				void InstallIAP();
			}
		}
	}
}
