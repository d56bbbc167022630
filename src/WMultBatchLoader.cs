using System;
using System.Collections.Generic;

namespace WXlsx.Logic
{
    /// <summary>
    /// One weighted step of a WMultBatchLoader; the weight is its share of the progress.
    /// </summary>
    public class WBatchLoader
    {
        private readonly float _weight;
        private readonly Action _load;

        public WBatchLoader(float weight, Action load)
        {
            _weight = weight;
            _load = load;
        }

        public float weight
        {
            get { return _weight; }
        }

        public void Load()
        {
            if (_load != null)
            {
                _load();
            }
        }
    }

    /// <summary>
    /// Runs its batches in the order they were added, one per update, so a batch only starts
    /// after the previous one has finished; progress is the finished share of the weights.
    /// </summary>
    public abstract class WMultBatchLoader : WLogic
    {
        private readonly List<WBatchLoader> _loaders = new List<WBatchLoader>();
        private int _index = 0;
        private float _doneWeight = 0;
        private float _totalWeight = 0;
        private EWMultBatchLoaderState _state = EWMultBatchLoaderState.Waiting;

        public EWMultBatchLoaderState state
        {
            get { return _state; }
        }

        /// <summary>
        /// 0 to 1.
        /// </summary>
        public float progress
        {
            get
            {
                if (_state == EWMultBatchLoaderState.Complete)
                {
                    return 1;
                }
                return _totalWeight > 0 ? _doneWeight / _totalWeight : 0;
            }
        }

        protected void AddLoader(WBatchLoader loader)
        {
            _loaders.Add(loader);
        }

        /// <summary>
        /// Starts loading the batches added so far; overrides add theirs before calling it.
        /// </summary>
        public virtual bool Enter(params object[] args)
        {
            _index = 0;
            _doneWeight = 0;
            _totalWeight = 0;
            for (int i = 0, count = _loaders.Count; i < count; i++)
            {
                _totalWeight += _loaders[i].weight;
            }
            _state = EWMultBatchLoaderState.Loading;
            return true;
        }

        /// <summary>
        /// Runs the next batch; after the last one the loader is complete and its batches cleared,
        /// so the next Enter starts afresh.
        /// </summary>
        public override void DoUpdate()
        {
            base.DoUpdate();
            if (_state != EWMultBatchLoaderState.Loading)
            {
                return;
            }
            if (_index < _loaders.Count)
            {
                WBatchLoader loader = _loaders[_index];
                _index++;
                loader.Load();
                _doneWeight += loader.weight;
            }
            if (_index >= _loaders.Count)
            {
                _loaders.Clear();
                _state = EWMultBatchLoaderState.Complete;
            }
        }
    }
}
