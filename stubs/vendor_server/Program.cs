// Stand-in for the vendor's web service: answers every path the app calls, on 127.0.0.1, from
// what it was sent and the files in its folder. Every request is recorded in requests.log.
// usage (in this folder): dotnet run -- PORT
using System.Net;
using System.Text;

var port       = args.Length > 0 ? args[0] : "8080";
var root       = Directory.GetCurrentDirectory();
// Kept in subscribed.txt, so that a restart keeps them.
var subscribed = new HashSet<string>(read("subscribed.txt").Split('\n', StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
var listener   = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"vendor stand-in on http://127.0.0.1:{port}/ with the files of {root}");

string read(string name) => File.Exists(Path.Combine(root, name)) ? File.ReadAllText(Path.Combine(root, name)) : "";

// The files of a folder, relative to it, one a line.
string list(string folder) => Directory.Exists(Path.Combine(root, folder))
	? string.Join("\n", Directory.GetFiles(Path.Combine(root, folder), "*", SearchOption.AllDirectories)
	                             .Select(f => Path.GetRelativePath(Path.Combine(root, folder), f).Replace('\\', '/')).Order())
	: "";

while (true) {
	var context = await listener.GetContextAsync();
	var request = context.Request;
	var query   = request.QueryString;
	var path    = request.Url!.AbsolutePath.TrimStart('/');
	var body    = new StreamReader(request.InputStream).ReadToEnd();
	File.AppendAllText(Path.Combine(root, "requests.log"), $"{DateTime.Now:s} {request.HttpMethod} {request.Url.PathAndQuery} {body}\n");

	if (path == "subscribe.php" && query["email"] is { } email && subscribed.Add(email))
		File.AppendAllText(Path.Combine(root, "subscribed.txt"), email + "\n");
	var answer = path switch {
		"is_valid.php" => subscribed.Contains(query["email"] ?? "") ? "1" : "0",
		"offer.php"    => read("offer.txt"),
		"alert.php"    => read("alert.txt"),
		"presets.php"  => list("presets"),
		"stock.php"    => string.Join("\n", list("stock").Split('\n').Where(f => f.Contains(query["query"] ?? "", StringComparison.OrdinalIgnoreCase))),
		"version.php"  => File.Exists(Path.Combine(root, "version.txt")) ? read("version.txt") : query["version"] ?? "",
		_              => null
	};
	var file  = Path.Combine(root, path);
	var bytes = answer != null ? Encoding.UTF8.GetBytes(answer)
	          : path != "" && File.Exists(file) ? File.ReadAllBytes(file)
	          : Array.Empty<byte>();
	context.Response.ContentLength64 = bytes.Length;
	context.Response.OutputStream.Write(bytes);
	context.Response.Close();
}
