/*
 * Finds plugin classes by scanning a directory's assemblies, recording each match as a class full
 * name mapped to the path of the assembly that defines it, and later loads and instantiates them
 * on request. A fill loads every file that matches a pattern, walks its public non-abstract types,
 * and keeps those whose own name, implemented interface or ancestor matches a configured type
 * name, compared without regard to case. Find runs the fill on the caller's thread, while
 * FindAsync runs it on a background thread and passes the entry count to a stored callback once.
 * Entries accumulate across fills because the map is never cleared.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace Rendatro.Communication.Plugins {
	/// <summary>
	/// The dictionary key is a class full name and the value is an assembly path; the members below
	/// rename the base members in those terms.
	/// </summary>
	public sealed class PluginService : Dictionary<string, string> {

		private object lockFind;
		/// <summary>
		/// Callback slot that FindAsync writes and the first fill to finish empties.
		/// </summary>
		private AsyncFindResult _result;

		/// <summary>
		/// Serializes fills so that two scans never add to the map at the same time.
		/// </summary>
		private object lockFill;
		private string _path;
		private string _typeFullName;
		private ExamineType _examineType;

		new public void Add(string className, string assemblyPath) => base.Add(className, assemblyPath);

		new public bool ContainsKey(string className) => base.ContainsKey(className);

		new public bool ContainsClassName(string className) => ContainsKey(className);

		new public bool ContainsValue(string assemblyPath) => base.ContainsValue(assemblyPath);

		new public bool ContainsAssemblyPath(string assemblyPath) => ContainsValue(assemblyPath);

		new public bool Remove(string className) => base.Remove(className);

		new public bool TryGetValue(string className, ref string assemblyPath) => base.TryGetValue(className, out assemblyPath);

		new public bool TryGetAssemblyPath(string className, ref string assemblyPath) => base.TryGetValue(className, out assemblyPath);

		new public string this[string className] {
			get {
				return base[className];
			}
			set {
				base[className] = value;
			}
		}

		new public string get_AssemblyPath(string className) => this[className];

		new public void set_AssemblyPath(string className, string assemblyPath) => (this)[className] = assemblyPath;

		new public KeyCollection Keys => base.Keys;

		new public KeyCollection ClassNames => Keys;

		new public ValueCollection Values => base.Values;

		new public ValueCollection AssemblyPaths => Values;

		/// <summary>
		/// Returns null when the class name has no entry, without touching the file system.
		/// </summary>
		public object CreateInstance(string className) {

			if (base.ContainsKey(className)) {
				return CreateInstance(className, base[className]);
			}
			return null;
		}

		/// <summary>
		/// Loads the assembly and asks it for the named type; any failure, such as a missing file
		/// or a constructor that throws, is swallowed and gives null, so callers must check the
		/// result.
		/// </summary>
		public object CreateInstance(string className, string assemblyPath) {
			try {

				Assembly a = Assembly.LoadFrom(assemblyPath);
				return RuntimeHelpers.GetObjectValue(a.CreateInstance(className));

			}
			catch (Exception ex) {

				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
				return null;

			}
		}

		/// <summary>
		/// Defaults the scan directory to the folder of the assembly that contains this class.
		/// </summary>
		public PluginService(string typeFullName, ExamineType examineAs)
			: this(typeFullName, examineAs, Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)) {

		}

		public PluginService(string typeFullName, ExamineType examineAs, string directoryPath) {

			lockFind = new object();
			lockFill = new object();

			_path = directoryPath;
			_typeFullName = typeFullName;
			_examineType = examineAs;

		}

		private void FillDictionaryWorker(object state) => FillDictionary(Conversions.ToString(state));

		/// <summary>
		/// Returns the whole map size rather than the number added by this call: if an earlier fill
		/// stored 3 entries and this one finds 2 new ones, the result is 5.
		/// </summary>
		public int Find() {
			FillDictionary("*.dll");
			return Count;
		}

		public int Find(string searchPattern) {

			FillDictionary(searchPattern);
			return Count;

		}

		public  Thread FindAsync(AsyncFindResult callback) {

			lock (lockFind) {

				// The thread is given the pattern that Find() uses.
				Thread t = new Thread(new ParameterizedThreadStart(FillDictionaryWorker));
				t.IsBackground = true;
				_result = callback;
				t.Start("*.dll");
				return t;

			}

		}

		private void FillDictionary(string searchPattern) {

			// A file that cannot be loaded, or whose types cannot be read, throws inside the try
			// and is skipped, so one bad file does not stop the scan.
			lock (lockFill) {

				Assembly objDLL;
				string[] staticEntries = Directory.GetFileSystemEntries(_path, searchPattern);

				foreach (string File in staticEntries) {

					try {

						objDLL = Assembly.LoadFrom(File);
						ExamineAssembly(objDLL);

					}
					catch (Exception ex) {

						ProjectData.SetProjectError(ex);
						ProjectData.ClearProjectError();

					}

				}

			}

			// The callback runs after the lock is released, receives the total count so far, and
			// is taken and cleared at once so it fires only once.
			AsyncFindResult result = Interlocked.Exchange(ref _result, null);
			if (result == null)
				return;

			result(this.Count);

		}

		private void ExamineAssembly(Assembly objDLL) {

			Type[] Types = objDLL.GetTypes();

			foreach (Type TypeFound in Types) {

				// Only public, non-abstract types can match; interfaces carry the abstract flag
				// and so are excluded.
				if (TypeFound.IsPublic) if (!((TypeFound.Attributes & TypeAttributes.Abstract) == TypeAttributes.Abstract)) {

							switch (_examineType) {
								case ExamineType.FullName: {

										if (TypeFound.FullName.ToUpper() == _typeFullName.ToUpper())
											AddPlugin(objDLL, TypeFound);

										break;

									}
								case ExamineType.Interface: {

										// The interface name is searched case-insensitively among
										// all interfaces the type implements.
										if (TypeFound.GetInterface(_typeFullName, true) != null)
											AddPlugin(objDLL, TypeFound);

										break;

									}
								case ExamineType.BaseType: {

										// The type's own name is never compared here, only its
										// ancestors, starting from its direct base.
										if (HasBaseType(TypeFound.BaseType))
											AddPlugin(objDLL, TypeFound);

										break;

									}
							}

						}
			}

		}

		private void AddPlugin(Assembly a, Type t) {

			try {

				// A class name that is already present makes Add throw; the catch keeps the first
				// path recorded and drops the later one.
				Add(t.FullName, a.Location);

			}
			catch (Exception ex) {

				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}

		}

		private bool HasBaseType(Type type) {

			// Stops with false at the top of the chain; a type whose own base is null, such as
			// System.Object, is rejected before its name is checked.
			if (type == null || type.BaseType == null)
				return false;

			if (type.FullName.ToUpper() == _typeFullName.ToUpper())
				return true;

			return HasBaseType(type.BaseType);

		}

		public string DirectoryPath => _path;

		public string TypeFullName => _typeFullName;

		public ExamineType ExamineType => _examineType;
	}

}
