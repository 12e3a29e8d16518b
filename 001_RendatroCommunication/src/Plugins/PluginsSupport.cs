/*
 * Offers the same directory scan as PluginService through stateless static calls, returning the
 * matches as an array of PluginFound records instead of filling a dictionary. Each "*.dll" file is
 * loaded and examined, and files that fail to load are skipped. Matching types are collected in
 * the order they are found, and duplicates are kept. CreateInstance then loads a record's assembly
 * and creates its class.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Rendatro.Communication.Plugins {

	public class PluginsSupport {

	/// <summary>
	/// Private constructor; the class is used only through its static members.
	/// </summary>
	private PluginsSupport() {

	}

	public static PluginFound[] FindPluginsInExecutablePath(string typeFullName, ExamineType examineAs) {

		return FindPlugins(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), typeFullName, examineAs);

	}

	public static PluginFound[] FindPlugins(string strPath, string typeFullName, ExamineType examineAs) {
		Assembly objDLL;
		string[] staticEntries = Directory.GetFileSystemEntries(strPath, "*.dll");

		ArrayList Plugins = new ArrayList();

		unchecked {

			// Length holds the last index, so an empty directory gives -1 and the loop body never
			// runs.
			int Length = staticEntries.Length - 1, i = 0;
			while (i <= Length) {
				try {

					objDLL = Assembly.LoadFrom(staticEntries[i]);
					ExamineAssembly(objDLL, typeFullName, Plugins, examineAs);

				}
				catch (Exception ex) {

					ProjectData.SetProjectError(ex);
					ProjectData.ClearProjectError();

				}
					i += 1;
				}
			}
			
			// An empty result gives null rather than an empty array, so callers must test for
			// null.
			PluginFound[] founds = new PluginFound[Plugins.Count];
				if (Plugins.Count != 0) {
					Plugins.CopyTo(founds);
					return founds;
				}
				return null;
	}

	private static void ExamineAssembly(Assembly objDLL, string typeFullName, ArrayList Plugins, ExamineType examineAs) {

		Type[] Types = objDLL.GetTypes();

		foreach (Type TypeFound in Types) {

			// Matching mirrors PluginService: only public non-abstract types, names compared
			// without regard to case, and each hit records the assembly location and the type's
			// full name.
			if (TypeFound.IsPublic) if (!((TypeFound.Attributes & TypeAttributes.Abstract) == TypeAttributes.Abstract)) {

						switch (examineAs) {
							case ExamineType.FullName: {

									if (TypeFound.FullName.ToUpper() == typeFullName.ToUpper()) {

										PluginFound Found = new PluginFound();
										Found.AssemblyPath = objDLL.Location;
										Found.ClassName = TypeFound.FullName;
										Plugins.Add(Found);

									}
									break;

								}
							case ExamineType.Interface: {

									if (TypeFound.GetInterface(typeFullName, true) != null) {

										PluginFound Found = new PluginFound();
										Found.AssemblyPath = objDLL.Location;
										Found.ClassName = TypeFound.FullName;
										Plugins.Add(Found);

									}
									break;

								}
							case ExamineType.BaseType: {

									if (HasBaseType(TypeFound.BaseType, typeFullName)) {

										PluginFound Found = new PluginFound();
										Found.AssemblyPath = objDLL.Location;
										Found.ClassName = TypeFound.FullName;
										Plugins.Add(Found);

									}

									break;

								}

						}

					}
		}

	}

	/// <summary>
	/// Called with the candidate's direct base, so the candidate itself is never compared; the
	/// chain stops with false once a type has no base.
	/// </summary>
	private static bool HasBaseType(Type type, string typeFullName) {

		if (type == null || type.BaseType == null)
			return false;

		if (type.FullName.ToUpper() == typeFullName.ToUpper())
			return true;

		return HasBaseType(type.BaseType, typeFullName);

	}

	/// <summary>
	/// Gives null on any load or creation failure, and also when the assembly does not contain the
	/// named class.
	/// </summary>
	public static object CreateInstance(PluginFound Plugin) {

		try {

			Assembly a = Assembly.LoadFrom(Plugin.AssemblyPath);
			return RuntimeHelpers.GetObjectValue(a.CreateInstance(Plugin.ClassName));

		}
		catch (Exception ex) {

			ProjectData.SetProjectError(ex);
			ProjectData.ClearProjectError();
			return null;

		}

	}

	}

}
