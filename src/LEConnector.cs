/*
 * Joins two sockets into one connection. connect stores both ends only after each socket accepts
 * the other, then registers itself with both. disconnect asks each non-null end to drop this
 * connector.
 */
using UnityEngine;
using System;
    
[Serializable]
    public class LEConnector
    {
        public LESocket S1;
		public LESocket S2;
        
        public LEConnector() {}
        
        public bool connect(LESocket _S1, LESocket _S2)
        {
            if(!_S1.canConnect(_S2) || !_S2.canConnect(_S1)) return false;
			
            this.S1 = _S1;
            this.S2 = _S2;

			this.S1.connect(this);
			this.S2.connect(this);
			
			return true;
        }
		
		public void disconnect()
		{
			disconnectSocket(this.S1);
			disconnectSocket(this.S2);
		}
		
		public void disconnectSocket(LESocket sk)
		{
			if (sk != null)
			{
				sk.disconnect(this);
		        sk = null;
		    }
		}
    }
