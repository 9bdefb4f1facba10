using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("ImageProcessing_CL")]
[assembly: AssemblyDescription("Batch processing of image and PDF files from the command line")]
[assembly: AssemblyProduct("ImageProcessing_CL")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0")]
[assembly: InternalsVisibleTo("ImageProcessing_CL.Tests")]
