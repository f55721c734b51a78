/*
 * Registers one non-consumable product with Unity IAP at Start and keeps the store controller once
 * OnInitialized is called. BuyProduct starts a purchase through that controller. ProcessPurchase
 * unlocks the elite commander state when that product's id comes back.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchasing : MonoBehaviour, IStoreListener
{
    private IStoreController controller;
    string[] Products = new string[]
    {
       "elite_commander_pass",
    };
    public GameObject commanderBuyButton;
    void Start()
    {
        StandardPurchasingModule standardPurchasingModule;
        standardPurchasingModule = StandardPurchasingModule.Instance();

        ConfigurationBuilder configurationBuilder;
        configurationBuilder = ConfigurationBuilder.Instance(standardPurchasingModule);

        for (int i = 0; i < Products.Length; i++)
        {
            configurationBuilder.AddProduct(Products[i], ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, configurationBuilder);
    }

    /// <summary>
    /// Must run only after OnInitialized has stored the controller, because the field is null
    /// before that. A missing or unavailable id only logs a message.
    /// </summary>
    public void BuyProduct(string productId)
    {
        Product product = controller.products.WithID(productId);

        if (product != null && product.availableToPurchase)
        {
            Debug.Log("Urun satin aliniyor..");
            controller.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("Urun bulunamadi!..");
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        Debug.Log("System is Ready");
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Yukleme hatasi" + error.ToString());
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log("Urun satin alinamadi! ->" + i);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Ordinal comparison against Products[0], the only registered id; any other id passes
        // through with no effect.
        if (string.Equals(e.purchasedProduct.definition.id, Products[0], System.StringComparison.Ordinal))
        {
            Debug.Log("Urun basariyla satin alindi");
            commanderBuyButton.SetActive(false);
            EliteCommanderPass.instance.IsEliteCommander = true;
            CommanderPageScreen.instance.Id = CommanderPageScreen.instance.id;
        }
        // Complete is returned for every product, which tells the store the transaction is
        // finished.
        return PurchaseProcessingResult.Complete;
    }
}
