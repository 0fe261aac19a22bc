/*
 * Declares the user lexicon's application modes, message ids and states; the MessageId values
 * after Unknown = 0 are numbered 1 upward in order.
 */
namespace RenneNex.MELLETRA.ViewModel.UserLexicon
{
	public enum ApplicationMode
	{
		NotSet = 0,
		Spelling = 1,
		Dictionary = 2,
	};

	public enum MessageId
	{
		Unknown = 0,
		OpenUserLexiconAtStartup,
		ErrorDetectedButContinueBackup,
		ListReadProblem,
		BackupProblem,
		ImportProblem,
		ExportProblem,
		AppSaveProblem,
		AppSaveProblemQuestion,
		WrongLanguageDirection
	};

	public enum State
	{
		Manual = 0,
		Forward = 1,
		Backward = 2,
		Pauzed = 3,
	}
}
