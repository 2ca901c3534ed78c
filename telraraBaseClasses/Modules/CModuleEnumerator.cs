/*
 * Finds plugin instances of type T by loading DLLs. scanFolder hands each *.dll in a folder to
 * scanFile, which rejects files without a CLR header, reuses an already loaded assembly of the
 * same simple name or loads the file, and requires a specific company attribute. It then creates
 * each concrete, non-generic type assignable to T with its parameterless constructor. Failures are
 * logged and skipped, and the instances found are appended to the caller's list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using telrara.Buses;
using NLog;

namespace telrara.Modules
{
	public class CModuleEnumerator<T>
	{
		public void scanFolder(string folderName, List<T> modules)
		{
			if (string.IsNullOrWhiteSpace(folderName))
			{
				LogBus.Logger.Warn("FolderName is empty");
				return;
			}
			if (!Directory.Exists(folderName))
			{
				LogBus.Logger.Warn("Directory " + folderName + " not found");
				return;
			}
			if (modules == null)
			{
				LogBus.Logger.Warn("Modules is empty");
				return;
			}
			// Only the folder itself is searched, not its subfolders.
			string[] files = Directory.GetFiles(folderName, "*.dll");
			foreach (string file in files)
			{
				scanFile(file, modules);
			}
		}

		public void scanFile(string fileName, List<T> modules)
		{
			try
			{
				if (!isManagedAssembly(fileName))
				{
					LogBus.Logger.Debug("Not a managed assembly, skipping: " + fileName);
					return;
				}
				LogBus.Logger.Debug("Loading: " + fileName);
				Assembly assembly = loadAssembly(fileName);
				if (assembly == null)
				{
					LogBus.Logger.Error("Load: " + fileName + " fail!");
					return;
				}
				AssemblyCompanyAttribute customAttribute = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
				// A missing attribute gives null, which also fails this comparison, so assemblies
				// without the attribute are skipped.
				if (customAttribute?.Company != "WeltaTra")
				{
					LogBus.Logger.Debug("Assembly " + fileName + " does not have " + "WeltaTra" + " company attribute, skipping.");
					return;
				}
				LogBus.Logger.Debug("Load: " + fileName + " success!");
				// A ReflectionTypeLoadException from GetTypes jumps to the outer catch, which
				// falls back to the types that did load.
				LogBus.Logger.Debug("Types count: " + assembly.GetTypes().Length);
				int index = 0;
				List<T> loaded = new List<T>();
				Type[] types = assembly.GetTypes();
				foreach (Type type in types)
				{
					index++;
					if (type.IsAbstract || type.IsInterface || type.IsGenericType || !typeof(T).IsAssignableFrom(type))
					{
						continue;
					}
					LogBus.Logger.Trace($"Loading type {index}: " + type.Name);
					try
					{
						// A type whose constructor is missing or throws is logged and skipped, and
						// the remaining types are still tried.
						T module = (T)Activator.CreateInstance(type);
						loaded.Add(module);
					}
					catch (Exception ex)
					{
						LogBus.Logger.Error("Error loading type " + type.ToString() + " from file " + fileName + " Message: " + ex.Message);
						ReflectionTypeLoadException loadException = ex as ReflectionTypeLoadException;
						if (loadException != null)
						{
							foreach (Exception loaderException in loadException.LoaderExceptions)
							{
								LogBus.Logger.Error(loaderException.Message);
							}
						}
					}
				}
				modules.AddRange(loaded);
			}
			catch (BadImageFormatException)
			{
				LogBus.Logger.Debug("Unknown assembly format: " + fileName);
			}
			catch (Exception ex)
			{
				LogBus.Logger.Warn("Error loading types from file " + fileName + " Message: " + ex.Message);
				ReflectionTypeLoadException typeLoadException = ex as ReflectionTypeLoadException;
				if (typeLoadException != null)
				{
					foreach (Exception loaderException in typeLoadException.LoaderExceptions)
					{
						LogBus.Logger.Warn(loaderException.Message);
					}
					LogBus.Logger.Warn("TRY 2");
					// Types that failed to load appear as null entries and are dropped here. The
					// ones that survive are added straight to modules.
					IEnumerable<Type> loadedTypes = typeLoadException.Types.Where(delegate(Type t)
					{
						return t != null;
					});
					LogBus.Logger.Warn("Types count: " + loadedTypes.Count());
					int index = 0;
					foreach (Type item in loadedTypes)
					{
						index++;
						if (item.IsAbstract || item.IsInterface || item.IsGenericType || !typeof(T).IsAssignableFrom(item))
						{
							continue;
						}
						LogBus.Logger.Trace($"Loading type {index}: " + item.Name);
						try
						{
							T module = (T)Activator.CreateInstance(item);
							modules.Add(module);
						}
						catch (Exception loadTypeException)
						{
							LogBus.Logger.Warn("Error loading type from file " + fileName + " Message: " + loadTypeException.Message);
						}
					}
				}
			}
		}

		private static Assembly loadAssembly(string fileName)
		{
			AssemblyName assemblyName = AssemblyName.GetAssemblyName(fileName);
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly assembly in assemblies)
			{
				// Matching uses only the simple name, ignoring case and version, so a second copy
				// of a DLL in another folder resolves to the copy loaded first.
				if (!assembly.IsDynamic && string.Equals(assembly.GetName().Name, assemblyName.Name, StringComparison.OrdinalIgnoreCase))
				{
					LogBus.Logger.Debug("Assembly " + assemblyName.Name + " is already loaded from " + assembly.Location + ", reusing it instead of " + fileName);
					return assembly;
				}
			}
			return Assembly.LoadFrom(fileName);
		}

		private static bool isManagedAssembly(string fileName)
		{
			try
			{
				using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				using (BinaryReader binaryReader = new BinaryReader(fileStream))
				{
					// Reads the headers directly instead of loading the file. A file under 64
					// bytes, or with a different two-byte signature at its start, is rejected.
					if (fileStream.Length < 64 || binaryReader.ReadUInt16() != 23117)
					{
						return false;
					}
					// The 32-bit value at offset 60 gives the position of the next header, which
					// must leave at least 24 bytes inside the file.
					fileStream.Position = 60L;
					uint peOffset = binaryReader.ReadUInt32();
					ulong peEnd = peOffset + 24;
					if (peOffset == 0 || peEnd >= (ulong)fileStream.Length)
					{
						return false;
					}
					fileStream.Position = peOffset;
					if (binaryReader.ReadUInt32() != 17744)
					{
						return false;
					}
					fileStream.Position = peOffset + 24;
					ushort magic = binaryReader.ReadUInt16();
					int dataDirectoryOffset;
					// The two-byte value after the 24-byte header selects a data directory offset
					// of 96 or 112; any other value is rejected.
					if (magic != 267)
					{
						if (magic != 523)
						{
							return false;
						}
						dataDirectoryOffset = 112;
					}
					else
					{
						dataDirectoryOffset = 96;
					}
					// For example, a next-header offset of 128 with value 267 gives 128 + 24 + 96
					// + 112 = 360.
					long clrHeaderPosition = peOffset + 24 + dataDirectoryOffset + 112;
					if (clrHeaderPosition + 8 > fileStream.Length)
					{
						return false;
					}
					fileStream.Position = clrHeaderPosition;
					uint clrHeaderAddress = binaryReader.ReadUInt32();
					// A nonzero address in that entry means the file carries managed metadata.
					return clrHeaderAddress != 0;
				}
			}
			catch (Exception ex)
			{
				LogBus.Logger.Warn("Error checking PE header of file " + fileName + " Message: " + ex.Message);
				// An I/O error counts as managed, so the file still goes on to loading, whose own
				// errors scanFile catches.
				return true;
			}
		}
	}
}
