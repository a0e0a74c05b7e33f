// Stands in for Google's geocoding service (/maps/api/geocode/json) and reCAPTCHA's verify service (/recaptcha/api/siteverify).
// Run: mono bin/GeoServer.exe <port>; places come from places.txt in the folder above the exe's (name,lat,lng a line).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace GeoServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var places = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "places.txt"))
                .Where(l => l.Trim() != string.Empty).Select(l => l.Split(',')).ToList();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            var json = new JavaScriptSerializer();
            while (true)
            {
                var context = listener.GetContext();
                var query = context.Request.QueryString;
                var reply = new Dictionary<string, object>();
                switch (context.Request.Url.AbsolutePath)
                {
                    case "/maps/api/geocode/json":
                        string address = query["address"] ?? string.Empty;
                        // A place matches when its name occurs anywhere in address. Unlike the
                        // real service, results carry only formatted_address and
                        // geometry.location.
                        var results = places.Where(p => address.IndexOf(p[0].Trim(), StringComparison.OrdinalIgnoreCase) >= 0).Select(p => new
                        {
                            formatted_address = p[0].Trim() + ", Malaysia",
                            geometry = new { location = new { lat = double.Parse(p[1], CultureInfo.InvariantCulture), lng = double.Parse(p[2], CultureInfo.InvariantCulture) } }
                        }).ToList();
                        reply["results"] = results;
                        reply["status"] = results.Count > 0 ? "OK" : "ZERO_RESULTS";
                        break;
                    case "/recaptcha/api/siteverify":
                        bool secret = !string.IsNullOrEmpty(query["secret"]);
                        // Any non-empty response passes when a secret is given, without the token
                        // check the real verify service makes.
                        reply["success"] = secret && !string.IsNullOrEmpty(query["response"]);
                        if (!(bool)reply["success"])
                        {
                            reply["error-codes"] = new[] { secret ? "missing-input-response" : "missing-input-secret" };
                        }
                        break;
                    default:
                        context.Response.StatusCode = 404;
                        break;
                }
                byte[] body = Encoding.UTF8.GetBytes(json.Serialize(reply));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
