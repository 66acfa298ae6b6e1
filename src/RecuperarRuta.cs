using System;
using System.IO;

namespace Despacho
{
    public static class RecuperarRuta
    {
        /// <summary>
        /// Full path of the settings file, in the user's local application data folder Despacho,
        /// which is created here. "" when that folder can't be created.
        /// </summary>
        public static string VerRuta()
        {
            try
            {
                string carpeta = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Despacho");
                Directory.CreateDirectory(carpeta);
                return Path.Combine(carpeta, "ConfiguracionDespacho.xml");
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
