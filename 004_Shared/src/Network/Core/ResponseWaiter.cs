/*
 * Declares ResponseWaiter, an internal class with no members.
 */
using Network.Core.Shared;

namespace Network.Core
{
	internal class ResponseWaiter
	{
		
	} 
}
