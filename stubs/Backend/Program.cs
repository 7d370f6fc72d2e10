// Stand-in for the upload server, which can't be had here: POST
// /Data/UploadObservations/{dataset}?key=... saves the multipart part named "selfie" under the
// uploads folder (--uploads, else ./uploads), one folder a data set, with the file name it was
// sent under, prints a line for it and answers 200. Start it with --urls http://127.0.0.1:5080.
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Backend
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var uploads = Path.GetFullPath(builder.Configuration["uploads"] ?? "uploads");
            var app = builder.Build();

            app.MapPost("/Data/UploadObservations/{dataset}", async (string dataset, HttpRequest request) =>
            {
                var selfie = (await request.ReadFormAsync()).Files["selfie"];
                if (selfie == null)
                    return Results.BadRequest("No part named selfie.");
                var folder = Path.Combine(uploads, Path.GetFileName(dataset));
                Directory.CreateDirectory(folder);
                var path = Path.Combine(folder, Path.GetFileName(selfie.FileName));
                using (var file = File.Create(path))
                    await selfie.CopyToAsync(file);
                Console.WriteLine($"{dataset} (key {request.Query["key"]}): saved {path}, {selfie.Length} bytes");
                return Results.Ok();
            });
            return app;
        }
    }
}
