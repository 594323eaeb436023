// Stand-in for an OCSP responder (RFC 6960), the server that part 006's signatures ask for the status of a
// signer's certificate (OcspResponder.cs). It listens on 127.0.0.1 for HTTP POSTs of OCSP requests.
//
//   mono OcspStandIn.exe <port>
//
// Port 0 takes a free port; the first line written to the console names the address in use.
namespace CalleFen.Stubs.Ocsp
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			return HttpStandIn.Run(args, "OcspStandIn.exe", port => new OcspResponder(port));
		}
	}
}
