// Stands in for Unity's engine API: the local user of UnityEngine.SocialPlatforms.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);

		string userName { get; }
	}
}
