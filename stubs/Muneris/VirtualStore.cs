// Stand-in for the Muneris virtual store (in-app billing): nothing is paid here, so every purchase
// is answered as failed to the registered purchase callbacks.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris.AppMessage;

namespace Muneris.VirtualStore
{
	public enum ProductType
	{
		Consumable,
	}

	public class Product
	{
		public ProductType ProductType { get; set; }
	}

	public class ProductPackage
	{
		public string Name { get; set; }
	}

	public class ProductMessage : Message
	{
		public Product Product { get; set; }
		public int Quantity { get; set; }
	}

	public class VirtualStoreException : System.Exception
	{
		public VirtualStoreException (string message) : base(message) { }
	}

	public interface IProductPurchaseStatusCallback
	{
		void OnProductPurchaseComplete (ProductPackage productPackage);
		void OnProductPurchaseFail (ProductPackage productPackage, VirtualStoreException e);
		void OnProductPurchaseCancel (ProductPackage productPackage);
		void OnProductRestoreComplete (ArrayList productPackages);
		void OnProductRestoreFail (VirtualStoreException e);
	}

	public interface IProductMessageCallback
	{
		void OnProductMessageReceive (ProductMessage productMessage);
	}

	public interface IVirtualStoreCallback
	{
		void OnProductPackagesQueryComplete (List<ProductPackage> productPackages);
		void OnProductPackagesQueryFail (VirtualStoreException e);
		void OnProductsQueryComplete (List<Product> products);
		void OnProductsQueryFail (VirtualStoreException e);
	}

	public static class VirtualStore
	{
		public static void Purchase (string productId)
		{
			Debug.Log("VirtualStore: purchase of " + productId + " (no store here)");
			ProductPackage package = new ProductPackage { Name = productId };
			VirtualStoreException e = new VirtualStoreException("No store available: " + productId + " was not paid");
			// The fail callbacks run before Purchase returns, whereas the Muneris store answers
			// only after its purchase flow ends.
			foreach (IProductPurchaseStatusCallback cb in global::Muneris.Muneris.Callbacks<IProductPurchaseStatusCallback>())
			{
				cb.OnProductPurchaseFail(package, e);
			}
		}
	}
}
