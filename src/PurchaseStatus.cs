/// <summary>
/// Outcome of a purchase attempt: completed, canceled or failed.
/// </summary>
public enum PurchaseStatus
{
	PURCHASED,
	CANCELED,
	FAILED
}
