/*
 * Wraps one reusable StringBuilder as a pooled Collectable. Collecting it sets the length to zero,
 * which empties the text but keeps the capacity for the next user.
 */
using System.Text;

namespace Shared.Pool
{
	public class StringBuilderHolder : Collectable
	{
		private	StringBuilder	mText	=	new StringBuilder();

		public StringBuilderHolder()
		{
		}

		public StringBuilder Builder { get { return mText; }}

		// ICollectable //
		protected override void Collect()
		{
			mText.Length	=	0;
		}
		protected override void Restore()
		{
		}
	} // StringBuilderHolder
}
