/*
 * Checks that ArrayUtil.Resize keeps the leading bytes, zero-fills when it grows an array and
 * truncates when it shrinks one.
 */
using UtilAPI;
using Xunit;

public class ArrayUtilTests
{
	[Fact]
	public void ResizeKeepsTheHeadAndZeroFillsTheRest()
	{
		byte[] src = { 1, 2, 3, 4 };

		Assert.Equal(new byte[] { 1, 2, 3, 4, 0, 0 }, ArrayUtil.Resize(src, 6));
		Assert.Equal(new byte[] { 1, 2 }, ArrayUtil.Resize(src, 2));
	}
}
