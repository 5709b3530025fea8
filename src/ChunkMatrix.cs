/*
 * Stores a large 2D grid as square chunks that are allocated only when one of their cells is first
 * written, so unwritten areas read back as the default value. Indices beyond the chunk array
 * throw.
 */
using UnityEngine;

public class ChunkMatrix<T>
{
    int chunkSize;
    T defaultValue;

    Chunk[,] data;

    public ChunkMatrix(int width, int height, int chunkSize, T defaultValue)
    {
        // Chunk counts round up so a partial last chunk still fits: width 100 with chunkSize 40
        // gives 3 chunks across, covering cells 0 to 119.
        this.data = new Chunk[Mathf.CeilToInt((float)width / chunkSize), Mathf.CeilToInt((float)height / chunkSize)];
        this.chunkSize = chunkSize;
        this.defaultValue = defaultValue;
    }

    public T this[int x, int y] {
        get {
            // Cell (85, 10) with chunkSize 40 resolves to chunk (2, 0), local cell (5, 10).
            var chunkData = data[x / chunkSize, y / chunkSize];
            if (chunkData == null)
                return defaultValue;
            return chunkData.data[x % chunkSize, y % chunkSize];
        }
        set {
            var chunk = data[x / chunkSize, y / chunkSize];
            if (chunk == null)
            {
                chunk = new Chunk();
                data[x / chunkSize, y / chunkSize] = chunk;
                chunk.data = new T[chunkSize, chunkSize];
				// A fresh T array already holds default(T), so filling is only needed when the
				// matrix default differs from it.
				if (!object.Equals(defaultValue, default(T)))
				{
					for (int i = 0; i < chunkSize; i++)
					{
						for (int j = 0; j < chunkSize; ++j)
						{
							chunk.data[i, j] = defaultValue;
						}
					}
				}
            }
            chunk.data[x % chunkSize, y % chunkSize] = value;
        }
    }

    class Chunk
    {
        public T[, ] data;
    }
}
