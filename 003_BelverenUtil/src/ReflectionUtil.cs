using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using Belveren.Util.DataStructures;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Belveren.Util
{
    public static class ReflectionUtil
    {
        public static void DiscoverModules(string searchPattern, ProcessModule processModuleHandler)
        {
            DiscoverModules(searchPattern, processModuleHandler, false);
        }
        
        /// <summary>
        /// A null attribute type means every assembly found is passed to the handler. The attribute
        /// argument is ignored.
        /// </summary>
        public static void DiscoverModules(string searchPattern, ProcessModule processModuleHandler, bool throwOnError)
        {
            DiscoverModules<Object>(searchPattern, null, delegate(Assembly assembly, Object attr)
            {
                processModuleHandler(assembly);
            }, throwOnError);
        }

        /// <summary>
        /// Discover modules that are marked with the specified Attribute.
        /// </summary>
        /// 
        /// <param name="searchPattern">
        /// The wildcard search pattern to use when searching the path.
        /// </param>
        /// 
        /// <param name="processModuleHandler">
        ///	The ProcessModuleHandler that will be passed any new, unique modules found.
        /// </param>
        public static void DiscoverModules<T>(string searchPattern, ProcessModule<T> processModuleHandler)
            where T : Attribute
        {
            // Errors while loading or handling are logged and skipped, not thrown.
            DiscoverModules<T>(searchPattern, typeof(T), processModuleHandler, false);
        }

        /// <summary>
        /// Loads every file matching searchPattern in the search directories. It calls the handler
        /// at most once per distinct assembly and passes the first matching attribute, or null when
        /// no attribute filter is given.
        /// </summary>
        private static void DiscoverModules<T>(string searchPattern, Type attributeType, ProcessModule<T> processModuleHandler, bool throwOnError)
            where T : class
        {
            // RelativeSearchPath is a semicolon-separated list, relative to the base directory,
            // and is null when none is configured.
            string path = AppDomain.CurrentDomain.RelativeSearchPath;
            if (path == null)
            {
                // Falls back to the base directory and its bin subfolder, in the same
                // semicolon-separated form.
                path = 
                    AppDomain.CurrentDomain.BaseDirectory + ";" +
                    Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "bin");
                //DEF20452 - the RelativeSearchPath is null with the new STandard tab changes so a
                // BaseDir was used instead.The problem is that it causes all dlls in this base dir to be scanned.
                // Changing this to add a bin directory to the base so that only bin dll's are scanned.
                // The aggressive scanning cause the upgrades tool to not work.
            }

            // Guards against calling the handler twice when the same assembly is reached from two
            // directories or two files.
            Set<Assembly> loadedAssemblies = new Set<Assembly>();

            List<string> directoryNames = new List<string>();

            // Get all of the assemblies in the search path
            foreach (string unmodifiedDirectoryName in path.Split(';'))
            {
                string directoryName = unmodifiedDirectoryName;
                // Relative entries are resolved against the base directory.
                if (false == Path.IsPathRooted(directoryName))
                {
                    directoryName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, directoryName);
                }

                // Convert the relative directoryName to a full path with 
                // all "/../" and "/./" removed.
                directoryName = Path.GetFullPath(directoryName);

                // Paths are normalised and compared lower-cased, so entries that differ only in
                // case, separators or ".." are scanned only once; the scan keeps the real case.
                if (directoryNames.Contains(directoryName.ToLower()))
                    continue;
                directoryNames.Add(directoryName.ToLower());
                // Missing directories are skipped silently.
                if (Directory.Exists(directoryName))
                {
                    // The pattern applies only to the top level of each directory; subdirectories
                    // are not searched.
                    string[] filenames = Directory.GetFiles(directoryName, searchPattern);

                    foreach (string assemblyFilename in filenames)
                    {

                        try
                        {
                            // Loading by code base means an assembly already in the domain is
                            // returned as the existing Assembly object, so the set check below can
                            // skip it.
                            Assembly assembly = Assembly.Load(new AssemblyName { CodeBase = assemblyFilename });
                            if (!loadedAssemblies.Contains(assembly))
                            {
                                if (attributeType != null)
                                {                          // Check to see if this module is tagged with the attribute
                                    // Attributes are not inherited, and only the first one found
                                    // is passed on.
                                    T[] attributes =
                                        (T[])assembly.GetCustomAttributes(typeof(T), false);

                                    // If the module has the attribute, call the handler!
                                    if (attributes.Length > 0)
                                    {
                                        // The assembly is added to the set only after the handler
                                        // returns. If the handler throws, the same assembly can
                                        // reach the handler again from another file.
                                        processModuleHandler(assembly, attributes[0]);
                                    }
                                }
                                else
                                {
                                    processModuleHandler(assembly, null);
                                }
                                // Add the assembly to the list of loaded assemblies so that we
                                // don't load it again.
                                loadedAssemblies.Add(assembly);
                            }
                        }
                        catch (BadImageFormatException)
                        {
                            // We get this when we're trying to load a non-managed dll
                            // Ignore it
                        }
                        catch (Exception ex)
                        {
                            // Any other failure is logged under the "Application" category.
                            // Without throwOnError the scan continues with the next file.
                            Logger.Write(ex.ToString(), "Application");
                            if (throwOnError)
                            {
                                throw;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///	Scans the provided resources looking for types tagged with the given 
        ///	attribute and calls the given handler for each of those types,
        ///	providing an instance of the tagged type.
        /// </summary>
        public static void DiscoverTypes<T>(Assembly assembly, bool includeNestedTypes, ProcessType<T> processTypeHandler) 
            where T : Attribute
        {
            // By default, partially loadable assemblies are accepted and handler exceptions are
            // logged rather than thrown.
            DiscoverTypes<T>(assembly, includeNestedTypes, processTypeHandler, false, false);
        }

        /// <summary>
        ///	Scans the provided resources looking for types tagged with the given 
        ///	attribute and calls the given handler for each of those types,
        ///	providing an instance of the tagged type including the instance of the attribute which tagged the type.
        /// </summary>
        public static void DiscoverTypes<T>(Assembly assembly, bool includeNestedTypes, ProcessType<T> processTypeHandler,
            bool throwIfNotAllTypesCouldBeLoaded, bool throwEx)
            where T : Attribute
        {
            DiscoverTypes<T>(LoadTypes(assembly, throwIfNotAllTypesCouldBeLoaded),
                includeNestedTypes, typeof(T), processTypeHandler, throwEx);
        }

        /// <summary>
        ///	Scans the provided resources looking for types and calls the given handler for each of those types,
        ///	providing an instance of the type.
        /// </summary>
        public static void DiscoverTypes(Assembly assembly, bool includeNestedTypes, ProcessType processTypeHandler)
        {
            DiscoverTypes(assembly, includeNestedTypes, processTypeHandler, false, false);
        }

        /// <summary>
        ///	Scans the provided resources looking for types and calls the given handler for each of those types,
        ///	providing an instance of the type.
        /// </summary>
        public static void DiscoverTypes(Assembly assembly, bool includeNestedTypes, ProcessType processTypeHandler, 
            bool throwIfNotAllTypesCouldBeLoaded, bool throwEx)
        {
            // A null attribute type makes every loaded type reach the handler.
            DiscoverTypes<Object>(LoadTypes(assembly, throwIfNotAllTypesCouldBeLoaded), includeNestedTypes,
                null, delegate(Type t, Object attr) { processTypeHandler(t); }, throwEx);
        }

        /// <summary>
        /// When some types fail to load, returns the ones that did load unless the caller asked for
        /// strictness. Any other exception always propagates.
        /// </summary>
        private static Type[] LoadTypes(Assembly assembly, bool throwIfNotAllTypesCouldBeLoaded)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (Exception ex)
            {
                // In the returned Types array of this exception, failed types appear as null
                // entries.
                if (ex is ReflectionTypeLoadException)
                {
                    if (throwIfNotAllTypesCouldBeLoaded)
                    {
                        throw;
                    }

                    // Because we don't want to through here (some types of modules will always fail to load some types)
                    // we will log what types failed to load in exceptions, to that we at least have some visibility.
                    StringBuilder sb =
                        new StringBuilder("Some types could not be loaded in assembly " + assembly.FullName + ":");
                    // All loader failures are gathered into one log entry, each prefixed with the
                    // type name when it is known.
                    foreach (Exception loaderException in ((ReflectionTypeLoadException)ex).LoaderExceptions)
                    {
                        sb.Append(Environment.NewLine);

                        if (loaderException is TypeLoadException)
                        {
                            sb.Append(((TypeLoadException)loaderException).TypeName + " - ");
                        }

                        sb.Append(loaderException.Message);
                    }
                    Logger.Write(sb, "Application");


                    // Load the types that did actually load
                    return ((ReflectionTypeLoadException)ex).Types;
                }
                throw;
            }
        }

        private static void DiscoverTypes<T>(Type[] types, bool includeNestedTypes, Type attributeType, ProcessType<T> processTypeHandler, bool throwEx)
            where T : class
        {
            foreach (Type type in types)
            {
                // Skips the null entries left by a partial type load.
                if (null != type)
                {
                    try
                    {
                        if (attributeType == null)
                        {
                            processTypeHandler(type, null);
                        }
                        else
                        {
                            // Attributes are not inherited, and only the first is passed to the
                            // handler.
                            T[] attributes = (T[])type.GetCustomAttributes(typeof(T), false);

                            if (attributes.Length > 0)
                            {
                                processTypeHandler(type, attributes[0]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A handler failure is logged. Unless throwEx is set, scanning moves on,
                        // including into this type's nested types.
                        Logger.Write(ex.ToString(), "Application");
                        if (throwEx)
                        {
                            throw;
                        }
                    }

                    // Nested types are visited whether or not the outer type matched.
                    // GetNestedTypes() with no flags returns only public nested types.
                    if (includeNestedTypes)
                    {
                        DiscoverTypes<T>(type.GetNestedTypes(), includeNestedTypes, attributeType, processTypeHandler, throwEx);
                    }
                }
            }
        }

        /// <summary>
        /// Sees only assemblies loaded after this call. Unlike the non-generic overload, exceptions
        /// from the handler are not caught here.
        /// </summary>
        public static void MonitorLoadedModules<T>(ProcessModule<T> processModuleHandler)
            where T : class
        {
            // Each call adds another subscription that is never removed, so calling twice runs the
            // handler twice per load.
            AppDomain.CurrentDomain.AssemblyLoad +=
                delegate(object sender, AssemblyLoadEventArgs args)
                {
                    Assembly assembly = args.LoadedAssembly;

                    Module manifestModule = assembly.ManifestModule;

                    // Check to see if this module is tagged with the attribute
                    T[] attributes =
                        (T[])assembly.GetCustomAttributes(typeof(T), false);

                    // If the module has the attribute, call the handler!
                    if (attributes.Length > 0)
                    {
                        processModuleHandler(assembly, attributes[0]);
                    }
                };
        }

        public static void MonitorLoadedModules(ProcessModule processModuleHandler)
        {
            AppDomain.CurrentDomain.AssemblyLoad +=
                delegate(object sender, AssemblyLoadEventArgs args)
                {
                    Assembly assembly = args.LoadedAssembly;

                    Module manifestModule = assembly.ManifestModule;

                    try
                    {
                        // Handler failures are logged and not rethrown.
                        processModuleHandler(args.LoadedAssembly);
                    }
                    catch (Exception ex)
                    {
                        Logger.Write(ex.ToString(), "Application");
                    }
                };
        }
    }
}
