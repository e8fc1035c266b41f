/// <summary>
/// Centralised filenames
/// </summary>
public static class FileNames
{
  /// <summary>
  /// Cache directory path
  /// </summary>
  public const string CACHE_JSON_RELATIVE_PATH = "/";
  /// <summary>
  /// Starts with a separator and steps up one directory, so appending it to a base path leaves that
  /// base before entering json. CACHE_JSON_RELATIVE_PATH is only a separator, so cache files sit
  /// directly under their base.
  /// </summary>
  public const string STREAMING_ASSETS_JSON_RELATIVE_PATH = "/../json/";

  /// <summary>
  /// General app data file
  /// </summary>
  public const string APP_DATA = "AppData.json.txt";

  /// <summary>
  /// Fuse configuration data file
  /// </summary>
  public const string FUSE_CONFIG_DATA = "FuseConfigData.json.txt";

  /// <summary>
  /// The language data file
  /// </summary>
  public const string LANGUAGE_DATA = "LanguageData.json.txt";
  /// <summary>
  /// Joined with LANGUAGE_DATA_EXT, this gives exactly LANGUAGE_DATA ("LanguageData" +
  /// ".json.txt"), so change all three together.
  /// </summary>
  public const string LANGUAGE_DATA_NO_EXT = "LanguageData";
  /// <summary>
  /// The extension has two parts, so stripping only the last extension from LANGUAGE_DATA yields
  /// "LanguageData.json", not LANGUAGE_DATA_NO_EXT; build names from these constants instead.
  /// </summary>
  public const string LANGUAGE_DATA_EXT = ".json.txt";

  /// <summary>
  /// The progress file
  /// </summary>
  public const string PROGRESS = "GameProgress.json";

  /// <summary>
  /// The status file
  /// </summary>
  public const string STATUS = "GameStatus.json";

  /// <summary>
  /// The boosts file
  /// </summary>
  public const string BOOSTS = "BoostStatus.json";

  /// <summary>
  /// The settings file
  /// </summary>
  public const string SETTINGS = "GameSettings.json";

  /// <summary>
  /// The achievements file
  /// </summary>
  public const string ACHIEVEMENTS = "Achievements.json";

  /// <summary>
  /// The high scores file
  /// </summary>
  public const string HIGHSCORES = "HighScores.json";

  /// <summary>
  /// The tutorial progress state file
  /// </summary>
  public const string TUTORIAL_PROGRESS = "TutorialProgress.json";

  /// <summary>
  /// Parse settings file
  /// </summary>
  public const string PARSE_SETTINGS = "Parse.settings";

  /// <summary>
  /// Totaliser cache as JSON
  /// </summary>
  public const string TOTALISER_CACHE = "TotaliserCache.json";
}
