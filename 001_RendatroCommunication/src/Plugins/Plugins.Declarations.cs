// Declarations PluginService and PluginsSupport use and nothing else holds.
namespace Rendatro.Communication.Plugins
{
	/// <summary>
	/// How a type is matched against the searched name: its own full name, an interface it
	/// implements, or a base type.
	/// </summary>
	public enum ExamineType
	{
		FullName,
		Interface,
		BaseType
	}

	/// <summary>
	/// Called once when PluginService.FindAsync ends, with the number of classes found.
	/// </summary>
	public delegate void AsyncFindResult(int count);

	/// <summary>
	/// A class found by PluginsSupport and the library that holds it.
	/// </summary>
	public class PluginFound
	{
		public string AssemblyPath;
		public string ClassName;
	}
}
