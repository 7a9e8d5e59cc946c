/*
 * Cycles one property of an object through a fixed list of values, setting the next one by
 * reflection on each Windows Forms timer tick until Stop.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GALRINOR.Common.WinForms
{
    /// <summary>
    /// 为对象的任意属性生成一个动画效果
    /// </summary>
    public class PropertyAnimator
    {
        /// <summary>
        /// 编译一轮的所有动画帧
        /// </summary>
        private List<object> _values;
        /// <summary>
        /// 计时器
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// 目标对象
        /// </summary>
        private object _targetObject;
        /// <summary>
        /// 目标属性名
        /// </summary>
        private string _targetPropertyName;
        public PropertyAnimator(object target, string propertyName, int interval, params object[] values)
        {
            _targetPropertyName = propertyName;
            _targetObject = target;
            _timer = new Timer();
            // Interval is in milliseconds; a Windows Forms timer raises Tick on the UI thread's
            // message loop.
            _timer.Interval = interval;
            _timer.Tick += new EventHandler(timer_Tick);
            _values = new List<object>(values);
        }
        /// <summary>
        /// Index of the next value. It survives Stop and Start, so a restarted animation continues
        /// where it left off.
        /// </summary>
        private int iCur = 0;
        void timer_Tick(object sender, EventArgs e)
        {
            // The wrap happens before the set, so values A, B, C give A, B, C, A and so on. An
            // empty list throws ArgumentOutOfRangeException on the first tick.
            if (iCur >= _values.Count)
            {
                iCur = 0;
            }
            ReflectionUtil.SetObjectPropertyValue(_targetObject, _targetPropertyName, _values[iCur]);
            iCur++;
        }
        public void Start()
        {
            _timer.Start();
        }
        public void Stop()
        {
            _timer.Stop();
        }
    }
}
