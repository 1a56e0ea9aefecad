#pragma warning disable 1591

namespace GALTEBEX.CheckInApp
{
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Android.Resource.Designer", "17.6.0.34")]
	public partial class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant
	{
		
		public Resource()
		{
		}
	}
}
#pragma warning restore
