/*
 * What a unit test marked with UTAttribute is given: checks that record a failure instead of
 * stopping the test, a named sub-check, and a random source.
 */
namespace UT
{
	public interface IUTest
	{
		void Assert(bool condition);
		void Equal<T>(T expected, T actual);
		IUTest Check(string name);
		int RandomInt(int max);
	}
}
