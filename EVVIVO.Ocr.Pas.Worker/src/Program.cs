/*
 * Starts one OCR worker and blocks until it stops; the optional first argument becomes the suffix
 * added to the worker's pipe names.
 */
using EVVIVO.Ocr.Pas.Host;
using EVVIVO.Ocr.Tesseract;
using EVVIVO.Pas.Ocr.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.IO.Pipes;

namespace EVVIVO.Ocr.Pas.Worker
{
    class Program
    {
        static void Main(string[] args)
        {
            
            string name = "";
            if(args != null && args.Length > 0)
            {
                name = args[0];
                System.Console.WriteLine(args[0]);
            }
            // Keep-alive stays off, so the worker exits once its manager's pipe disappears.
            OcrWorker problemSolver = new OcrWorker(name);
            problemSolver.Start();
        }
    }
}
