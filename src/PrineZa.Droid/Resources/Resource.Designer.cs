#pragma warning disable 1591

namespace PrineZa.Droid
{
	public partial class Resource
	{
	}
}
