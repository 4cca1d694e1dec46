// Stand-in for the CAD API's ZwSoft.ZwCAD.Runtime namespace (extension apps, commands, exceptions),
// and the namespaces the plug-in only imports (each needs one type to exist).
using System;

namespace ZwSoft.ZwCAD.Runtime
{
    public interface IExtensionApplication
    {
        void Initialize();
        void Terminate();
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandMethodAttribute : Attribute
    {
        public CommandMethodAttribute(string globalName) { GlobalName = globalName; }
        public string GlobalName { get; }
    }

    /// <summary>Status codes; the plug-in relies on 30 being the null/invalid extents status.</summary>
    public enum ErrorStatus
    {
        OK = 0, NotImplementedYet = 1, NotApplicable = 2, InvalidInput = 3, NullExtents = 30,
        KeyNotFound = 52, DuplicateRecordName = 53, WasErased = 84, FileNotFound = 86, NotOpenForWrite = 88,
        InvalidDwgFile = 120, UndefinedLineType = 133,
    }

    public class Exception : System.Exception
    {
        public Exception(ErrorStatus status) : this(status, status.ToString()) { }
        public Exception(ErrorStatus status, string message) : base("e" + status + (message == status.ToString() ? "" : ": " + message)) { ErrorStatus = status; }
        public ErrorStatus ErrorStatus { get; }
    }

    public class DisposableWrapper : IDisposable
    {
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public class RXObject : DisposableWrapper
    {
        public static RXClass GetClass(Type type) => new RXClass(type);
    }

    public class RXClass : RXObject
    {
        public RXClass(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.Name;
    }
}

namespace ZwSoft.ZwCAD.GraphicsInterface { public static class NamespaceMarker { } }
namespace ZwSoft.ZwCAD.GraphicsSystem { public static class NamespaceMarker { } }
namespace ZwSoft.ZwCAD.Internal { public static class NamespaceMarker { } }
namespace ZwSoft.ZwCAD.PlottingServices { public static class NamespaceMarker { } }
namespace ZwSoft.ZwCAD.Windows.Data { public static class NamespaceMarker { } }
