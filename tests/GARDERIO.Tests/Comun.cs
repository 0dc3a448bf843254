using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BimVisionHost;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

// The viewer stand-in, its Api and GARDERIO's plug-in are one per process: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARDERIO.Tests
{
    // A test over the viewer stand-in with the test data's models; every window is closed after it.
    public abstract class ConVisor : IDisposable
    {
        protected static Viewer Visor(params string[] modelos)
        {
            var visor = new Viewer();
            visor.Open(modelos.Select(Datos).ToArray());
            visor.Show();
            // Lets the newly shown window handle its pending messages, so tests see it laid out.
            Application.DoEvents();
            return visor;
        }

        protected static string Datos(string modelo) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, modelo);

        public void Dispose()
        {
            // Closing a form removes it from OpenForms, so the collection is copied before the
            // loop.
            foreach (Form forma in Application.OpenForms.Cast<Form>().ToArray())
                forma.Close();
        }
    }

    // Runs a class's tests in the order they are written.
    public class OrdenDeDeclaracion : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> casos) where T : ITestCase =>
            casos.OrderBy(c => ((IReflectionMethodInfo)c.TestMethod.Method).MethodInfo.MetadataToken);
    }
}
