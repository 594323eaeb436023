// Stand-in for a time-stamping authority (RFC 3161), the server that part 006's signatures ask for time-stamp
// tokens (TimeStampAuthority.cs). It listens on 127.0.0.1 for HTTP POSTs of time-stamp requests.
//
//   mono TsaStandIn.exe <port>
//
// Port 0 takes a free port; the first line written to the console names the address in use.
namespace CalleFen.Stubs.Tsa
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			return HttpStandIn.Run(args, "TsaStandIn.exe", port => new TimeStampAuthority(port));
		}
	}
}
