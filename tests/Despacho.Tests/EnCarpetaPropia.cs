using System;
using System.IO;

namespace Despacho.Tests
{
    /// <summary>
    /// Each test in a folder of its own: the settings file (XDG_DATA_HOME) and the program's C:/ folders
    /// (the current directory) go there, and both are put back afterwards.
    /// </summary>
    public abstract class EnCarpetaPropia : IDisposable
    {
        protected readonly string carpeta = Path.Combine(Path.GetTempPath(), "despacho-prueba-" + Guid.NewGuid().ToString("N"));
        private readonly string xdgAnterior = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string directorioAnterior = Directory.GetCurrentDirectory();

        protected EnCarpetaPropia()
        {
            Directory.CreateDirectory(carpeta);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", carpeta);
            Directory.SetCurrentDirectory(carpeta);
        }

        public virtual void Dispose()
        {
            Directory.SetCurrentDirectory(directorioAnterior);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", xdgAnterior);
            try { Directory.Delete(carpeta, true); } catch (IOException) { }
        }
    }
}
