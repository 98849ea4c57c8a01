/*
 * Declares a class with only a parameterless constructor and no other members.
 */
using System.Web;

public class ShopUrl
{
	public ShopUrl()
	{
	}
}
