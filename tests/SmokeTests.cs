using UnityEngine;
using Xunit;

public class SmokeTests
{
	[Fact]
	public void G1_Boot_EndsInMenu()
	{
		Play.Load("0-Loading");
		Play.Until(delegate { return GameObject.Find("/Menu") != null; });
		Assert.True(DalrilinPrefs.Bool["Migrated", false]);
	}
}
