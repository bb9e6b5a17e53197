// Stand-in for the engine's form manager: the stack of forms and one engine frame (update the top form, then draw).
using System.Collections.Generic;
using kairo.unity.ui;

namespace kairo.unity.form
{
	public class FormManager
	{
		private static FormManager instance_;

		public int loopCounter_;

		private readonly List<FormBase> forms_ = new List<FormBase>();
		private FormBase nextCurrent_;
		private bool drawAll_;
		private bool ended_;
		// a form uncovered by a Pop during the top form's Update resumes after that Update has returned, and is drawn
		// again once its own Update has run.
		private bool updating_;
		private FormBase resumePending_;
		// the form whose Init runs: forms pushed from it go above it.
		private FormBase initing_;

		public static FormManager GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new FormManager();
			}
			return instance_;
		}

		// true once RemoveAllForms emptied the stack: the application has ended.
		public bool IsEnded()
		{
			return ended_ && forms_.Count == 0 && nextCurrent_ == null;
		}

		public int GetFormsNum()
		{
			return forms_.Count;
		}

		public FormBase GetForm(int index)
		{
			if (index < 0 || index >= forms_.Count)
			{
				return null;
			}
			return forms_[index];
		}

		public int GetFormIndex(FormBase form)
		{
			return forms_.IndexOf(form);
		}

		public FormBase GetTopForm()
		{
			return forms_.Count == 0 ? null : forms_[forms_.Count - 1];
		}

		// the base form of the stack (title, factory or race), set by ChangeCurrentForm.
		public FormBase GetCurrentForm()
		{
			return forms_.Count == 0 ? null : forms_[0];
		}

		public bool Push(FormBase form)
		{
			return Push(GetTopForm(), form);
		}

		// pushes form on top of the stack; parent is the form that opens it. Forms one parent opens together show in the
		// order pushed: a form goes under those the same parent pushed before it that have not been updated yet.
		public bool Push(FormBase parent, FormBase form)
		{
			if (form == null)
			{
				return false;
			}
			forms_.Remove(form);
			form.shown_ = false;
			form.parent_ = parent;
			int index = forms_.Count;
			while (index > 1 && forms_[index - 1].parent_ == parent && forms_[index - 1] != initing_ && !forms_[index - 1].shown_)
			{
				index--;
			}
			forms_.Insert(index, form);
			ended_ = false;
			form.alive_ = true;
			FormBase outer = initing_;
			initing_ = form;
			form.Init();
			initing_ = outer;
			return true;
		}

		public bool Pop()
		{
			return Pop(GetTopForm());
		}

		// removes that form only; the new top form resumes.
		public bool Pop(FormBase form)
		{
			int index = forms_.IndexOf(form);
			if (index < 0)
			{
				return false;
			}
			bool top = index == forms_.Count - 1;
			forms_.RemoveAt(index);
			form.alive_ = false;
			form.Finish();
			if (top && forms_.Count > 0)
			{
				if (updating_)
				{
					resumePending_ = forms_[forms_.Count - 1];
				}
				else
				{
					forms_[forms_.Count - 1].Resume();
				}
			}
			return true;
		}

		public bool RemoveAllForms()
		{
			while (forms_.Count > 0)
			{
				FormBase form = forms_[forms_.Count - 1];
				forms_.RemoveAt(forms_.Count - 1);
				form.alive_ = false;
				form.Finish();
			}
			ended_ = true;
			return true;
		}

		public bool ChangeCurrentForm(FormBase form)
		{
			return ChangeCurrentForm(form, false);
		}

		// replaces every form with form; now = false waits for the end of the running update.
		public bool ChangeCurrentForm(FormBase form, bool now)
		{
			nextCurrent_ = form;
			if (now)
			{
				ApplyChange();
			}
			return true;
		}

		private void ApplyChange()
		{
			FormBase form = nextCurrent_;
			nextCurrent_ = null;
			if (form == null)
			{
				return;
			}
			RemoveAllForms();
			Push(form);
		}

		// draws every form this frame, also those under the top-most main window.
		public void DrawAllForms()
		{
			drawAll_ = true;
		}

		// hands an application event to the forms, top first, until one handles it.
		public bool ProcessEvent(AppEvent evt)
		{
			for (int i = forms_.Count - 1; i >= 0; i--)
			{
				if (forms_[i].ProcessEvent(evt))
				{
					return true;
				}
			}
			return false;
		}

		// one engine frame: input, update of the top form, then drawing of the forms with g.
		public void Frame(Graphics g)
		{
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;
			IApplication.GetCurrentApp().RunUpdates();
			Canvas canvas = Canvas.GetInstance();
			global::surface.GameView view = global::surface.GameView.GetInstance();
			drawAll_ = false;
			try
			{
				view.DispatchTouch(GetTopForm());
				canvas.DecideKeyState();
				FormBase top = GetTopForm();
				FormBase resume = null;
				if (top != null)
				{
					updating_ = true;
					top.shown_ = true;
					try
					{
						top.Update();
					}
					finally
					{
						updating_ = false;
					}
					resume = resumePending_;
					resumePending_ = null;
					if (resume != null && resume == GetTopForm())
					{
						resume.Resume();
					}
				}
				ApplyChange();
				view.BeginFrame();
				g.Reset();
				int first = 0;
				if (!drawAll_)
				{
					for (int i = forms_.Count - 1; i >= 0; i--)
					{
						if (forms_[i].CheckMainWindow())
						{
							first = i;
							break;
						}
					}
				}
				// a form that fails to draw does not keep the others and the soft labels from the screen; the failure is
				// handed on when the frame is drawn.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo failure = null;
				for (int i = first; i < forms_.Count; i++)
				{
					if (forms_[i] == resume)
					{
						continue;
					}
					view.SetTouchRegistEnable(i == forms_.Count - 1);
					try
					{
						forms_[i].Draw(g);
					}
					catch (System.Exception e)
					{
						if (failure == null)
						{
							failure = System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e);
						}
					}
					g.Reset();
				}
				view.SetTouchRegistEnable(true);
				canvas.DrawSoftLabels(g);
				if (failure != null)
				{
					failure.Throw();
				}
			}
			finally
			{
				canvas.EndFrame();
				view.EndFrame();
			}
		}
	}
}
