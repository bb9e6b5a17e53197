/*
 * Prepares state for several SubForm screens before they are drawn, and starts or stops the form's
 * worker thread. The list inits collect indices from apdat_ tables into list1_, and for the parts
 * screen also into qlist1_, list3_ and list4_, then order them with inline bubble sorts or
 * ArrayUtil.Sort. The menu inits register entries through AddMenu, each with a state of 1 or 0.
 * Several inits read fields that must already be set, such as page_, value1_, car_, chara_ or
 * entry_, and they overwrite shared fields like list1_, page_ and value1_. ThreadStart always
 * calls ThreadInterrupt first, so th_ holds at most one worker at a time.
 */
namespace form
{

    using kairo.unity.ui;

    public partial class SubForm : MyFormBase, java.lang.JRunnable
    {

        private void TYPE_ANALYSIS_Init()
        {
            // eventIds_ holds a single id, so index 0 is the only event page; both arrays exist
            // before SetEvent(0) is called.
            resEvents_ = new ResourceManager[5];
            eventIds_ = new int[1] { 2 };
            SetEvent(0);
            // A research value of zero or less is raised to 1, so value1_ is at least 1 after this
            // init.
            value1_ = car_.GetResearchFromAnalyze(group_);
            if (value1_ <= 0)
            {
                value1_ = 1;
            }
            // Gathers each group's driver (skipped when it is -1) and all of its mechanics into
            // one id list, in group order.
            int group = car_.GetGroup();
            java.util.Vector v = new java.util.Vector();
            for (int i = 0; i < apdat_.groups_.Length; i++)
            {
                game.Group g = apdat_.groups_[i];
                if (g.driver_ != -1)
                {
                    v.AddElement(new java.lang.JInteger(g.driver_));
                }
                for (int j = 0; j < g.mechanic_.Size(); j++)
                {
                    v.AddElement(g.mechanic_.ElementAt(j));
                }
            }
            list1_ = apdat_.IntegerVectorToIntAry(v);
            // Bubble sort into descending order of status 4, with 100000 added for characters in
            // the car's group so that they come first. Example: a same-group character with status
            // 30 scores 100030 and moves ahead of another group's character with status 500.
            for (int k = 0; k < list1_.Length - 1; k++)
            {
                for (int l = list1_.Length - 1; l > k; l--)
                {
                    data.Character chr = apdat_.characters_[list1_[l - 1]];
                    data.Character chr2 = apdat_.characters_[list1_[l]];
                    int num = chr.GetStatus(4);
                    if (group == chr.GetGroup())
                    {
                        num += 100000;
                    }
                    int num2 = chr2.GetStatus(4);
                    if (group == chr2.GetGroup())
                    {
                        num2 += 100000;
                    }
                    if (num < num2)
                    {
                        int num3 = list1_[l];
                        list1_[l] = list1_[l - 1];
                        list1_[l - 1] = num3;
                    }
                }
            }
            // A new CarKit is built from car_ and given the car's name in realName_.
            kit_ = new game.CarKit(car_);
            kit_.realName_ = car_.name_;
        }

        private void TYPE_ENTRY_RACE_Init()
        {
            list2_ = new int[apdat_.entryData_.Length];
            // Keeps the selected entry id before list1_ is rebuilt, so the selection can be found
            // again afterwards; page_ must be a valid index into list1_ here.
            int num = list1_[page_];
            System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
            for (int i = 0; i < list1_.Length; i++)
            {


                // Negative ids are dropped and the remaining ids keep their order.
                if (list1_[i] >= 0)
                {
                    list.Add(list1_[i]);
                }
            }
            list1_ = list.ToArray();
            // page_ becomes the new index of the remembered id; if that id was negative it is gone
            // from the list and page_ keeps its old value.
            for (int j = 0; j < list1_.Length; j++)
            {
                if (list1_[j] == num)
                {
                    page_ = j;
                }
            }
            // Every remaining entry restarts from its first circuit.
            for (int k = 0; k < list1_.Length; k++)
            {
                apdat_.entryData_[list1_[k]].nextCircuit_ = 0;
            }
            if (type_ == TYPE_ENTRY_GRANDPRIX)
            {
                // Uses the remembered id directly, so the swipe box gets one item per circuit of
                // that entry; imgCircuits_ starts as one row with no images.
                data.EntryData entryData = apdat_.entryData_[num];
                swipeBox_ = new game.ui.SwipeBox();
                swipeBox_.Init(30, 60, entryData.circuits_.Length, 10, true);
                swipeBox_.SelectEnable = false;
                imgCircuits_ = new Image[1][];
                imgCircuits_[0] = new Image[0];
            }
            if (type_ == TYPE_RIVALRACE_ENTRY)
            {
                value1_ = -1;
            }
        }

        private void TYPE_SPONSOR_PAY_Init()
        {
            // qlist1_ gets one row per contracted sponsor plus one extra row, each of three ints
            // set to -1; qlist2_ has the same shape.
            data.SponsorData[] contractSponsors = apdat_.GetContractSponsors();
            qlist1_ = java.util.JTool.MakeArray<int[][]>(contractSponsors.Length + 1, 3);
            for (int i = 0; i < qlist1_.Length; i++)
            {
                for (int j = 0; j < qlist1_[i].Length; j++)
                {
                    qlist1_[i][j] = -1;
                }
            }
            qlist2_ = java.util.JTool.MakeArray<int[][]>(contractSponsors.Length + 1, 3);
            // Nothing is selected yet; value3_ becomes the sum of GetTotalPay over the contracted
            // sponsors, and stays 0 when there are none.
            select_ = -1;
            value3_ = 0;
            for (int k = 0; k < contractSponsors.Length; k++)
            {
                value3_ += contractSponsors[k].GetTotalPay();
            }
            // cancelLock_ is cleared on every non-null sponsor in sponsorData_, not just on the
            // contracted ones.
            data.SponsorData[] array = apdat_.sponsorData_;
            foreach (data.SponsorData sponsorData in array)
            {
                if (sponsorData != null)
                {
                    sponsorData.cancelLock_ = false;
                }
            }
        }

        private void TYPE_TRAINING_Init()
        {
            // Only trainings whose state_ is 1 are listed, by their index in trainingData_.
            java.util.Vector v = new java.util.Vector();
            for (int i = 0; i < apdat_.trainingData_.Length; i++)
            {
                data.TrainingData trainingData = apdat_.trainingData_[i];
                if (trainingData != null && trainingData.state_ == 1)
                {
                    v.AddElement(new java.lang.JInteger(i));
                }
            }
            list1_ = apdat_.IntegerVectorToIntAry(v);
            // Sorted by ascending rank, since the comparator subtracts ranks: ranks 3 and 1 give
            // 2, so the rank 1 training comes first.
            kairo.unity.util.ArrayUtil.Sort(list1_, (int a, int b) => apdat_.trainingData_[a].GetRank() - apdat_.trainingData_[b].GetRank(), null);
            // value1_ must already be a valid index into groups_ when this runs.
            group_ = apdat_.groups_[value1_];
            data.Character[] members = group_.GetMembers();
            list3_ = new int[members.Length];
            for (int j = 0; j < members.Length; j++)
            {
                list3_[j] = members[j].id_;
            }
            // page_ becomes chara_'s position among the group's member ids; if chara_ is not a
            // member, page_ is left unchanged.
            for (int k = 0; k < list3_.Length; k++)
            {
                if (chara_.id_ == list3_[k])
                {
                    page_ = k;
                }
            }
            value4_ = chara_.energy_;
        }

        private void TYPE_TUNE_MACHINE_LIST_Init()
        {
            // Only cars with tunePossible_ set are listed.
            java.util.Vector v = new java.util.Vector();
            for (int i = 0; i < apdat_.carData_.Length; i++)
            {
                if (apdat_.carData_[i].tunePossible_)
                {
                    v.AddElement(new java.lang.JInteger(i));
                }
            }
            list1_ = apdat_.IntegerVectorToIntAry(v);
            // Bubble sort on negated rank, so higher rank comes first: ranks 2 and 5 give -2 > -5,
            // and the pair is swapped.
            for (int j = 0; j < list1_.Length - 1; j++)
            {
                for (int k = list1_.Length - 1; k > j; k--)
                {
                    int num = -apdat_.carData_[list1_[k - 1]].GetRank();
                    int num2 = -apdat_.carData_[list1_[k]].GetRank();
                    if (num > num2)
                    {
                        int num3 = list1_[k];
                        list1_[k] = list1_[k - 1];
                        list1_[k - 1] = num3;
                    }
                }
            }
            apdat_.ClearTouchGuide(20);
        }

        private void TYPE_TUNE_PARTS_LIST_Init()
        {
            java.util.Vector v = new java.util.Vector();
            // Only parts whose state_ is 1 are listed, by index into partsData_.
            for (int i = 0; i < apdat_.partsData_.Length; i++)
            {
                if (apdat_.partsData_[i].state_ == 1)
                {
                    v.AddElement(new java.lang.JInteger(i));
                }
            }
            int[] list = apdat_.IntegerVectorToIntAry(v);
            // The sort key is type_ * 1000 - GetRank(0), ascending, so parts group by type in
            // increasing order and, while ranks stay below 1000, higher rank comes first within a
            // type. Example: type 1 rank 5 gives 995 and precedes type 1 rank 3 at 997; both
            // precede type 2 rank 0 at 2000.
            for (int j = 0; j < list.Length - 1; j++)
            {
                for (int k = list.Length - 1; k > j; k--)
                {
                    int num = apdat_.partsData_[list[k - 1]].type_ * 1000 - apdat_.partsData_[list[k - 1]].GetRank(0);
                    int num2 = apdat_.partsData_[list[k]].type_ * 1000 - apdat_.partsData_[list[k]].GetRank(0);
                    if (num > num2)
                    {
                        int num3 = list[k];
                        list[k] = list[k - 1];
                        list[k - 1] = num3;
                    }
                }
            }
            // vector collects one sorted index array per part type that has any parts, and vector2
            // the matching type number; types with no parts get no tab. v is reused for each type.
            java.util.Vector vector = new java.util.Vector();
            java.util.Vector vector2 = new java.util.Vector();
            for (int l = 0; l < apdat_.partsTypeData_.Length; l++)
            {
                v = new java.util.Vector();
                for (int m = 0; m < list.Length; m++)
                {
                    data.PartsData partsData = apdat_.partsData_[list[m]];
                    if (partsData.type_ == l)
                    {
                        v.AddElement(new java.lang.JInteger(list[m]));
                    }
                }
                if (v.Size() > 0)
                {
                    vector2.AddElement(new java.lang.JInteger(l));
                    vector.AddElement(apdat_.IntegerVectorToIntAry(v));
                }
            }
            // Tab layout: slot 0 is an all-parts tab with list1_[0] = -1, and slots 1..n carry a
            // type number in list1_ and that type's part indices in qlist1_. Example: parts of
            // types 0 and 3 give list1_ = {-1, 0, 3}.
            qlist1_ = new int[vector.Size() + 1][];
            list1_ = new int[vector.Size() + 1];
            list1_[0] = -1;
            for (int n = 0; n < vector.Size(); n++)
            {
                list1_[n + 1] = ((java.lang.JInteger)vector2.ElementAt(n)).IntValue();
                qlist1_[n + 1] = (int[])vector.ElementAt(n);
            }
            // qlist1_[0] joins the per-type arrays in tab order, so it keeps the type-then-rank
            // order of the sort.
            v = new java.util.Vector();
            for (int num2 = 1; num2 < qlist1_.Length; num2++)
            {
                for (int num3 = 0; num3 < qlist1_[num2].Length; num3++)
                {
                    v.AddElement(new java.lang.JInteger(qlist1_[num2][num3]));
                }
            }
            qlist1_[0] = apdat_.IntegerVectorToIntAry(v);
            // list3_ and list4_ get one int per tab, the all tab included, and C# starts them at
            // 0.
            list3_ = new int[vector.Size() + 1];
            list4_ = new int[vector.Size() + 1];
        }

        private void TYPE_SYSTEM_MENU_Init()
        {
            // Each AddMenu call passes a menu number and a state of 1 or 0; menu 34 is added only
            // when Config.PTW is set.
            AddMenu(1, 1);
            AddMenu(2, 1);
            AddMenu(3, 1);
            AddMenu(4, 1);
            AddMenu(31, 1);
            AddMenu(35, 1);
            if (kairo.common.cfg.Config.PTW)
            {
                AddMenu(34, 1);
            }
        }

        private void TYPE_MEMBER_MENU_Init()
        {
            // Menu 21 gets state 1 only when there is more than one group, otherwise 0.
            AddMenu(21, (apdat_.groups_.Length > 1) ? 1 : 0);
        }

        private void TYPE_GRANDPRIX_MENU_Init()
        {
            AddMenu(14, 1);
            AddMenu(15, 1);
        }

        private void TYPE_OFFICE_MENU_Init()
        {
            AddMenu(16, 1);
            AddMenu(20, 1);
            AddMenu(30, 1);
            AddMenu(23, 1);
            AddMenu(29, 1);
            AddMenu(32, 1);
        }

        private void TYPE_RACE_MENU_Init()
        {
            // menus_ is set to null before the AddMenu calls.
            menus_ = null;
            AddMenu(2, 1);
            AddMenu(3, 1);
            AddMenu(22, 1);
            // Menu 33 is added only when RACESKIP_ENABLE is set, and its state is 1 only when
            // entry_.highRank_ is 0, so entry_ must be set before this init.
            if (cfg.MyConfig.RACESKIP_ENABLE)
            {
                int number = 33;
                int state = ((entry_.highRank_ == 0) ? 1 : 0);
                AddMenu(number, state);
            }
        }

        private void TYPE_MAIN_MENU_Init()
        {
            menus_ = null;
            // flag is always true, so menu 17 always gets state 1; menu 10 is added only when
            // apdat_.Check(8) passes, and menu 15 only when save slot 23 is not -1.
            bool flag = true;
            AddMenu(27, 1);
            AddMenu(17, flag ? 1 : 0);
            if (apdat_.Check(8))
            {
                AddMenu(10, 1);
            }
            AddMenu(18, 1);
            if (apdat_.save_.ints[23] != -1)
            {
                AddMenu(15, 1);
            }
            AddMenu(11, 1);
            AddMenu(0, 1);
            value1_ = 0;
        }

        public void ThreadStart(int thMode, object arg = null)
        {
            // The running worker is interrupted and waited for before any field is changed,
            // because th_ is replaced below.
            SetSoftLabel(0, 0, -1, -1);
            ThreadInterrupt();
            apdat_.CheckStatus();
            // Every thread field is set before Start, because the new JThread runs this form as
            // its JRunnable and may begin at once.
            thExp_ = null;
            thArgument_ = arg;
            thMode_ = thMode;
            thState_ = THSTATE_RUN;
            thInterrupt_ = false;
            th_ = new java.lang.JThread(this);
            th_.Start();
        }

        public void ThreadInterrupt()
        {
            // Exceptions from Interrupt are ignored.
            try
            {
                if (th_ != null)
                {
                    th_.Interrupt();
                }
            }
            catch (System.Exception)
            {
            }
            // Blocks, polling every 100 ms, until th_ is null. Nothing in this loop clears th_, so
            // the call returns only once other code sets th_ to null; when th_ is already null it
            // returns at once.
            while (th_ != null)
            {
                // Exceptions from Sleep are ignored, so the wait carries on.
                try
                {
                    java.lang.JThread.Sleep(100L);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
