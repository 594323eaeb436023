using System;
using CalleFen.Platform.StorageServer;
using CalleFen.Platform.StorageServer.Search;
using Xunit;

namespace CalleFen.Platform.StorageServer.Tests
{
	/// <summary>
	/// Rules the jobs rest on: the session settings that a borrowed session hands back, and the check of a
	/// search query before its SQL is built.
	/// </summary>
	[Collection(ServerFixture.Collection)]
	public sealed class RuleTests : IDisposable
	{
		private readonly ServerFixture fixture = new ServerFixture();

		public void Dispose()
		{
			fixture.Dispose();
		}

		[Fact]
		public void SessionProxyHandsBackItsSessionWithTheSettingsText()
		{
			Guid session = Guid.NewGuid();
			IStorageServer proxy = InProcessApplication.CreateSessionProxy(fixture.Application.CreateStorageServer(),
				"<Settings><Setting Name='ComputerName' Value='Trueblood-PC' Type='string' ReadOnly='true' />" +
				"<Setting Name='Comment' Value='false start' Type='string' /></Settings>", session);

			Guid sessionID;
			CursorInfo response;
			proxy.SessionLoginEx("StorageDB", null, 0, out sessionID, out response);
			proxy.SessionLogout(sessionID);

			Assert.Equal(session, sessionID);
			Assert.Equal(1u, response.PageCount);
			// Booleans are written as 1 and 0; the text of a setting stays as it is.
			Assert.Contains("Name=\"ComputerName\" Value=\"Trueblood-PC\" Type=\"string\" ReadOnly=\"1\"", response.FirstPage);
			Assert.Contains("Value=\"false start\"", response.FirstPage);
			Assert.Empty(fixture.Log());
		}

		[Fact]
		public void SearchWithTwoParametersOfOneNameIsRefused()
		{
			using (fixture.StartSession(fixture.OpenDatabase(), UserRoles.User))
			{
				StorageServerException error = Assert.Throws<StorageServerException>(() => new SearchCardsRequest(
					"<Search><Params><Param Alias='Min' Name='Minimum' Type='int' Value='1' />" +
					"<Param Alias='Min' Name='Lower bound' Type='int' Value='2' /></Params></Search>"));

				Assert.Equal((int)ErrorCodeEnum.InvalidSearchQuery, error.ErrorCode);
			}
		}
	}
}
