/*
 * Holds one object for a named receiver and releases it once: construction needs non-empty sender
 * and receiver and a non-null package, and RetrievePackage returns it only to a matching receiver.
 */
namespace RalriVio.Helpers;

public class PackageDelivery
{
	private object _package;
	private string _sender;
	private string _receiver;
	private bool delivered;

	public PackageDelivery(string sender, string receiver, object pkg)
	{
		if(string.IsNullOrEmpty(sender))
		{
			throw new Exception("Sender is required");
		}
		if(string.IsNullOrEmpty(receiver))
		{
			throw new Exception("Receiver is required");
		}
		_sender = sender;
		_receiver = receiver;
		_package = pkg ?? throw new Exception("Package cannot be null");
		delivered = false;
	}

	public object RetrievePackage(string receiver)
	{
		if(delivered)
		{
			throw new Exception("Unable to retrieve package. It has been delivered");
		}
		// Ordinal, case-sensitive comparison, so "Bob" and "bob" do not match.
		if(receiver != _receiver)
		{
			throw new Exception("Receiver doesn't match with what's on file" );
		}
		// Set before returning, so any later call, even by the right receiver, throws.
		delivered = true;
		return _package;
	}

	public string GetSender()
	{
		return _sender;
	}
}
