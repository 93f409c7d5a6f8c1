using System;
using S4.Plugin.VDSP.ChangeOutCountOp;


namespace MiriTec.classes
{
	/// <summary>
	/// Raises onBefore and onAfter when asked; either call does nothing without subscribers.
	/// </summary>
	internal class CChangeOutputsOperation : IChangeOutputsOperation
	{
		public event Action onBefore;

		public event Action onAfter;

		public void PerformActionsAfterChange()
		{
			this.onAfter?.Invoke();
		}

		public void PerformActionsBeforeChange()
		{
			this.onBefore?.Invoke();
		}
	}
}
