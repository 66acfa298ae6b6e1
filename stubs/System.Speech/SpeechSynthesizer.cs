// STAND-IN for System.Speech, which Mono lacks: only the members the program calls. The voices are
// those Debian's espeak-ng lists, and the text is spoken through espeak-ng.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace System.Speech.AudioFormat { }

namespace System.Speech.Synthesis
{
    public class VoiceInfo
    {
        internal VoiceInfo(string name, string id) { Name = name; Id = id; }

        public string Name { get; private set; }

        /// <summary>The voice as espeak-ng's -v option takes it.</summary>
        public string Id { get; private set; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo) { VoiceInfo = voiceInfo; }

        public VoiceInfo VoiceInfo { get; private set; }
    }

    public class SpeechSynthesizer
    {
        private VoiceInfo voz;

        /// <summary>
        /// The voices of "espeak-ng --voices": one line a voice after the heading, the name in the
        /// fourth column and the voice file in the fifth. None when espeak-ng can't be run.
        /// </summary>
        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices()
        {
            List<InstalledVoice> voces = new List<InstalledVoice>();
            string salida;
            try
            {
                salida = Ejecutar("--voices");
            }
            catch (ComponentModel.Win32Exception)
            {
                return voces.AsReadOnly();
            }
            string[] lineas = salida.Split('\n');
            for (int i = 1; i < lineas.Length; i++)
            {
                string[] columnas = lineas[i].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (columnas.Length >= 5)
                    voces.Add(new InstalledVoice(new VoiceInfo(columnas[3].Replace('_', ' '), columnas[4])));
            }
            return voces.AsReadOnly();
        }

        /// <summary>Chooses an installed voice by its name; an unknown name throws, as it does on Windows.</summary>
        public void SelectVoice(string name)
        {
            foreach (InstalledVoice instalada in GetInstalledVoices())
            {
                if (instalada.VoiceInfo.Name == name)
                {
                    voz = instalada.VoiceInfo;
                    return;
                }
            }
            throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", "name");
        }

        /// <summary>Speaks the text with the chosen voice and returns when it has been said.</summary>
        public void Speak(string textToSpeak)
        {
            if (voz != null)
                Ejecutar("-v", voz.Id, textToSpeak);
            else
                Ejecutar(textToSpeak);
        }

        private static string Ejecutar(params string[] argumentos)
        {
            // The program that speaks is espeak-ng, or the one ESPEAK_NG names when it is set.
            ProcessStartInfo inicio = new ProcessStartInfo(Environment.GetEnvironmentVariable("ESPEAK_NG") ?? "espeak-ng")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            List<string> citados = new List<string>();
            foreach (string argumento in argumentos)
                citados.Add("\"" + argumento.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"");
            inicio.Arguments = string.Join(" ", citados);
            using (Process proceso = Process.Start(inicio))
            {
                string salida = proceso.StandardOutput.ReadToEnd();
                proceso.WaitForExit();
                return salida;
            }
        }
    }
}
