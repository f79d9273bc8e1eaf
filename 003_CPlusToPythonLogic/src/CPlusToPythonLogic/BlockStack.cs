using System.Collections.Generic;

namespace CPlusToPythonLogic
{
	internal sealed class NamespaceBlock
	{
		public string Name { get; }
		public int LineIndex { get; }

		public NamespaceBlock(string name, int lineIndex)
		{
			Name = name;
			LineIndex = lineIndex;
		}
	}

	internal sealed class ClassOrStructBlock
	{
		public string Name { get; }
		public int LineIndex { get; }
		public bool IsTypedef { get; }

		public ClassOrStructBlock(string name, int lineIndex, bool isTypedef)
		{
			Name = name;
			LineIndex = lineIndex;
			IsTypedef = isTypedef;
		}
	}

	// Namespaces or classes whose braces are open, with the brace depth at which each one began.
	internal sealed class BlockStack<T> where T : class
	{
		private readonly Stack<(T Block, int Depth)> blocks = new Stack<(T, int)>();
		private T pending;
		private int depth;

		public int EndingLine { get; private set; } = -1;

		// the next opening brace begins this block
		public void Begin(T block) => pending = block;

		public void OpenBlock()
		{
			depth++;
			if (pending != null)
			{
				blocks.Push((pending, depth));
				pending = null;
			}
		}

		private bool ClosesTopBlock => blocks.Count > 0 && blocks.Peek().Depth == depth;

		// asked once for each closing brace: whether it ends the innermost block (then CloseBlock follows);
		// a brace that ends no block of this kind is counted off here
		public bool IsClosingBlock
		{
			get
			{
				bool closing = ClosesTopBlock;
				if (!closing && depth > 0)
					depth--;
				return closing;
			}
		}

		public bool CloseBlock(out T block)
		{
			block = ClosesTopBlock ? blocks.Pop().Block : null;
			if (block != null)
				EndingLine = block is NamespaceBlock ns ? ns.LineIndex : block is ClassOrStructBlock cs ? cs.LineIndex : -1;
			if (depth > 0)
				depth--;
			return block != null;
		}

		public bool CloseBlock() => CloseBlock(out _);
	}

	// For each brace depth the line where the namespace and the class or struct closed last.
	internal sealed class PreProcessorStatementTracker
	{
		private readonly Dictionary<int, (int NamespaceLine, int ClassOrStructLine)> endingLines = new Dictionary<int, (int, int)>();

		public void SetBlockEndingLines(int nestingDepth, int namespaceLine, int classOrStructLine) => endingLines[nestingDepth] = (namespaceLine, classOrStructLine);
	}
}
