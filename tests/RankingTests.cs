/*
 * Checks the ranking component's two requests by calling its private methods through reflection
 * and routing HttpClient through a loopback TCP listener that plays the proxy. Answer accepts one
 * connection and reads only its request line, which through a proxy carries the full URL. It then
 * replies with an empty 200 that closes the connection.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The ranking's requests, through a proxy on this machine that answers them: no request leaves it.
public class RankingTests {

	static void Call(Ranking ranking, string method, params object[] args) =>
		typeof(Ranking).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ranking, args);

	// The request line of the next request, answered with an empty 200.
	static string Answer(TcpListener proxy) {
		// The request is awaited for up to ten seconds before the test fails.
		Task<TcpClient> accept = proxy.AcceptTcpClientAsync();
		Assert.True(accept.Wait(10000), "no request");
		using TcpClient client = accept.Result;
		string line = new StreamReader(client.GetStream()).ReadLine();
		client.GetStream().Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
		return line;
	}

	[Fact]
	public void ThePostSendsItsJsonEncodedAndTheFetchAsksForTheGivenId() {
		Engine.Reset();
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// Port 0 lets the system choose a free port, which is read back from LocalEndpoint for the
		// proxy address.
		TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
		proxy.Start();
		HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port);
		Ranking ranking = new GameObject("ranking").AddComponent<Ranking>();

		Call(ranking, "PostRanking");
		// The printed query is appended to the server base; a well-formed absolute URL shows the
		// JSON was escaped, and decoding it must reveal the user field.
		string url = "http://game-server.example/" + output.ToString().TrimEnd();
		Assert.True(Uri.IsWellFormedUriString(url, UriKind.Absolute), url);
		Assert.Contains("\"user\": \"TestUser\"", Uri.UnescapeDataString(url));
		Assert.StartsWith("GET http://game-server.example/post_ranking.php?", Answer(proxy));

		Call(ranking, "GetJson", "42");
		Assert.Equal("GET http://game-server.example/read_json.php?id=42 HTTP/1.1", Answer(proxy));
		proxy.Stop();
	}
}
