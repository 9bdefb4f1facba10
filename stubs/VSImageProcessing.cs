// Stand-in for the outside image engine. It is not rebuilt: it loads the profile as XML, accepts
// only PDF, TIFF, JPEG and PNG input by its signature and writes the input unchanged to the output.
using System.IO;
using System.Linq;
using System.Xml;

namespace ImageProcessingLibrary
{
    public class VSImageProcessing
    {
        private static readonly byte[][] Signatures =
        {
            new byte[] { 0x25, 0x50, 0x44, 0x46 }, // %PDF
            new byte[] { 0x49, 0x49, 0x2A, 0x00 }, // TIFF, little-endian
            new byte[] { 0x4D, 0x4D, 0x00, 0x2A }, // TIFF, big-endian
            new byte[] { 0xFF, 0xD8, 0xFF },       // JPEG
            new byte[] { 0x89, 0x50, 0x4E, 0x47 }  // PNG
        };

        public string PdfCreator { get; set; }
        public string PdfProducer { get; set; }

        // The engine's start-up: nothing to set up in the stand-in.
        public static void Init(string product, int mode = 0)
        {
        }

        public void FromXmlFile(string path)
        {
            new XmlDocument().Load(path);
        }

        public void ProcessFile(string inFile, string outFile, out int[] intArray, out float[] floatArray)
        {
            byte[] data = File.ReadAllBytes(inFile);
            if (!Signatures.Any(signature => data.Take(signature.Length).SequenceEqual(signature)))
            {
                throw new InvalidDataException("Unsupported file format: " + Path.GetFileName(inFile));
            }
            File.WriteAllBytes(outFile, data);
            intArray = new int[0];
            floatArray = new float[0];
        }
    }
}
