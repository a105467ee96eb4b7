namespace ObdaRa.Shared.License.Authorization.Data
{
	/// <summary>
	/// What the licence dialog asks the validator to do: accept the checked licence (OK), give up
	/// (Close, which counts as no licence), or check again with the method named by NextMethod
	/// (None means the first available one).
	/// </summary>
	internal class AuthResponse
	{
		private static readonly AuthResponse okResponse = new AuthResponse(ResponseKind.OK, AuthMethod.None);
		private static readonly AuthResponse closeResponse = new AuthResponse(ResponseKind.Close, AuthMethod.None);

		private readonly ResponseKind kind;
		private readonly AuthMethod nextMethod;

		public AuthResponse(AuthMethod nextMethod)
			: this(ResponseKind.Repeat, nextMethod)
		{ }

		private AuthResponse(ResponseKind kind, AuthMethod nextMethod)
		{
			this.kind = kind;
			this.nextMethod = nextMethod;
		}

		public static AuthResponse OK { get { return okResponse; } }

		public static AuthResponse Close { get { return closeResponse; } }

		public bool IsOK { get { return kind == ResponseKind.OK; } }

		public bool MustClose { get { return kind == ResponseKind.Close; } }

		public bool MustRepeat { get { return kind == ResponseKind.Repeat; } }

		public AuthMethod NextMethod { get { return nextMethod; } }

		private enum ResponseKind
		{
			OK,
			Close,
			Repeat
		}
	}
}
