/*
 * Attribute marking code with a test name, which can be read back through TestName.
 */
using System;

namespace UT
{
	public class UTAttribute : Attribute
	{
		public UTAttribute(string name)
		{
			TestName = name;
		}

		public string TestName { get; private set; }
	};
}
