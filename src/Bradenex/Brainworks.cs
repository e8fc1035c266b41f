/*
 * Turns level starts and level completions into request objects and hands them to QueueExecutor
 * without waiting for a response. Each request class carries the values that one event reports,
 * and its API attribute names the endpoint and the fields it lists.
 */
namespace Bradenex {
	using TorroVel;
	using UnityEngine;	
	
	[TorroVel.API ("game/genius/levelStarted", description = "pack, level, hintsBalance", persisted=true)]
	public class LevelStartEventRequest : TorroVel.Request<TorroVel.Response> {
		public int pack { get; set; }

		public int levelInPack { get; set; }

		public int hintsBalance { get; set; }

		public string language { get; set; }

	}

	[TorroVel.API ("game/genius/levelCompleted", description = "pack, level, hintsUsed, hintsBalance", persisted=true)]
	public class LevelCompletedEventRequest : TorroVel.Request<TorroVel.Response> {
		public int pack { get; set; }

		public int levelInPack { get; set; }

		public int hintsUsed { get; set; }

		public int hintsBalance { get; set; }
		
		public string language { get; set; }
		
		public int duration { get; set; }
	}

    public class BrainworksMethods : Methods {
    	public static void LevelStarted (int pack, int levelInPack, int hintsBalance, string language) {

			// The object initializer copies each argument straight into the request; no value is
			// checked or changed.
			LevelStartEventRequest request = new LevelStartEventRequest {
				pack = pack,
				levelInPack = levelInPack,
				hintsBalance = hintsBalance,
				language = language
			};
			QueueExecutor.QueueRequest<TorroVel.Response> (request);
		}
    	
		/// <summary>
		/// The arguments come in a different order from the request properties, with hintsUsed and
		/// duration last, so callers must pass them in exactly this order.
		/// </summary>
		public static void LevelCompleted (int pack, int levelInPack, int hintsBalance, string language, int hintsUsed, int duration) {

			LevelCompletedEventRequest request = new LevelCompletedEventRequest {
				pack = pack,
				levelInPack = levelInPack,
				hintsBalance = hintsBalance,
				language = language,
				hintsUsed = hintsUsed,
				duration = duration
			};
			// No callback is passed, so this method returns before any response arrives and
			// reports nothing back.
			QueueExecutor.QueueRequest<TorroVel.Response> (request);
		}
    }
}
