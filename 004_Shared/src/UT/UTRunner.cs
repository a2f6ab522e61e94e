/*
 * Runs the project's unit tests: every static method of a type that carries UTAttribute and
 * takes one IUTest. Each failed check is recorded with the test's name and the sub-check's name;
 * an exception thrown by a test is recorded as a failure of that test.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UT
{
	public static class UTRunner
	{
		/// <summary>
		/// Runs the tests of the type and returns the failures; an empty list means all passed.
		/// </summary>
		public static List<string> Run(Type type)
		{
			var failures = new List<string>();
			var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (var method in type.GetMethods(flags))
			{
				var attribute = method.GetCustomAttribute<UTAttribute>();
				if (attribute == null)
					continue;
				var test = new Test(attribute.TestName, failures);
				try
				{
					method.Invoke(null, new object[] { test });
				}
				catch (TargetInvocationException e)
				{
					failures.Add(attribute.TestName + ": " + e.InnerException);
				}
			}
			return failures;
		}

		private sealed class Test : IUTest
		{
			private readonly string mName;
			private readonly List<string> mFailures;
			private readonly Random mRandom;

			public Test(string name, List<string> failures)
			{
				mName = name;
				mFailures = failures;
				mRandom = new Random(name.GetHashCode());
			}

			public void Assert(bool condition)
			{
				if (!condition)
					mFailures.Add(mName + ": assertion failed");
			}

			public void Equal<T>(T expected, T actual)
			{
				if (!EqualityComparer<T>.Default.Equals(expected, actual))
					mFailures.Add(string.Format("{0}: expected {1}, got {2}", mName, expected, actual));
			}

			public IUTest Check(string name)
			{
				return new Test(mName + " [" + name + "]", mFailures);
			}

			public int RandomInt(int max)
			{
				return mRandom.Next(max);
			}
		}
	}
}
