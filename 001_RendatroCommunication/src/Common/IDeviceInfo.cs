/*
 * Exposes a device's identity as read-only values: a numeric ID plus name, type and version
 * strings.
 */
namespace Rendatro.Communication.Common
{
	public interface IDeviceInfo
	{
		long ID { get;}
		string Name { get;}
		string Type { get;}
		string Version { get;}
	}
}
