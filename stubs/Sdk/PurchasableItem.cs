// Stand-in for the billing plug-in's PurchasableItem, an app-store product. The game only holds
// one in its store rows; nothing is bought here.
public class PurchasableItem
{
}
