/*
 * Pairs an IChecker with its CheckerTalk; Checker can be reassigned later, while Talk is fixed by
 * the constructor.
 */
namespace Cognex.Checker.SDK.Core
{
	class CheckerAndTalkPair
	{
		internal CheckerAndTalkPair()
		{
			this.Checker = null;
			this.Talk = null;
		}

		internal CheckerAndTalkPair(CheckerTalk talk, IChecker checker)
		{
			this.Checker = checker;
			this.Talk = talk;
		}

		internal IChecker Checker { get; set; }
		internal CheckerTalk Talk { get; private set; }
	}
}
